namespace Lorvolin.CA.OutlookIntegration2010.Helper
{
    using System;
    using System.Reflection;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.CA.OutlookIntegration2010.GetConfigParameters;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Extended mapi helper class
    /// </summary>
    public class ExtendedMapiHelper
    {
        #region private static readonly ExtendedMapiHelper instance = new ExtendedMapiHelper();

        /// <summary>
        /// Instance variable
        /// </summary>
        private static readonly ExtendedMapiHelper instance = new ExtendedMapiHelper();

        #endregion

        #region Public Method

        #region public static ExtendedMapiHelper Instance

        /// <summary>
        /// Gets ExtendedMapiHelper instance
        /// </summary>
        public static ExtendedMapiHelper Instance
        {
            get { return instance; }
        }

        #endregion

        #region public string ReadMessageHeader(_MailItem mailItem, string header)

        /// <summary>
        /// To Read Message Header
        /// </summary>
        /// <param name="mailItem">mail item</param>
        /// <param name="header">header</param>
        /// <returns>
        /// mail item
        /// </returns>
        public string ReadMessageHeader(_MailItem mailItem, string header)
        {
            // Returns the trimmed value of the first matching header line, or an empty string when
            // there is none, the input is unusable or any step fails.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                // When the mail control flag is "1", the header is never read and an empty string
                // is returned.
                if (GetConfigParamters.GetOutlookMailControlFlag() != "1")
                {
                    if (mailItem != null && !string.IsNullOrEmpty(header))
                    {
                        // The property value is used only if it comes back as a string; any other
                        // type counts as no headers.
                        object outlookObject = mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x007D001E");
                        string outlookObjectString = outlookObject as string;
                        // The header is the first line that starts with the name and a colon, so
                        // the name inside a longer name or another header's value does not count.
                        int headerIndex = ("\r\n" + outlookObjectString).IndexOf("\r\n" + header + ":", StringComparison.Ordinal);
                        if (!string.IsNullOrEmpty(outlookObjectString) && headerIndex != -1)
                        {
                            // The match is ordinal and case-sensitive, and skips the colon after
                            // the name. Example: header "X-Fax" in "X-Fax: 123\r\nTo: a" gives
                            // " 123", trimmed to "123".
                            outlookObjectString = outlookObjectString.Substring(headerIndex + header.Length + 1).Split(new string[] { "\r\n" }, StringSplitOptions.None)[0];

                            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                            return outlookObjectString.Trim();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }

        #endregion

        #region public ExtendedMapiHelper()

        /// <summary>
        /// Constructor for ExtendedMapiHelper
        /// </summary>
        public ExtendedMapiHelper()
        {
        }
        #endregion

        #endregion
    }
}
