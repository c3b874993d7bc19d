namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.LoggerIF;
    using OutlookApplication = Microsoft.Office.Interop.Outlook._Application;

    /// <summary>
    /// The class ExchangeServerWrapper
    /// </summary>
    public class ExchangeServerWrapper
    {
        #region Field

        /// <summary>
        /// EXCHANGESERVER constant
        /// </summary>
        private const string EXCHANGESERVER = "EX";

        /// <summary>
        /// MAPI constant
        /// </summary>
        private const string MAPI = "MAPI";

        /// <summary>
        /// GETEXCHANGEUSER constant
        /// </summary>
        private const string GETEXCHANGEUSER = "GetExchangeUser";

        /// <summary>
        /// GETEXCHANGEDISTRIBUTIONLIST constant
        /// </summary>
        private const string GETEXCHANGEDISTRIBUTIONLIST = "GetExchangeDistributionList";

        /// <summary>
        /// PRIMARYSMTPADDRESS constant
        /// </summary>
        private const string PRIMARYSMTPADDRESS = "PrimarySmtpAddress";

        /// <summary>
        /// Singleton instance to avoid lot of memory allocations
        /// </summary>
        private static readonly ExchangeServerWrapper instance = new ExchangeServerWrapper(); 

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Singleton instance of ExchangeServerWrapper
        /// </summary>
        /// <value>The singleton instance</value>
        public static ExchangeServerWrapper Instance
        {
            // There is a single shared instance, because the constructor is private.
            get { return instance; }
        }
        #endregion

        #region Public Methods

        #region ExchangeServerWrapper Constructor

        /// <summary>
        /// Prevents a default instance of the <see cref="ExchangeServerWrapper"/> class from being created.
        /// </summary>
        private ExchangeServerWrapper()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region ConvertToSMTP

        /// <summary>
        /// Convert display name to SMTP format
        /// </summary>
        /// <param name="application">The Outlook application</param>
        /// <param name="emailAddressType">type of address</param>
        /// <param name="emailAddress">recipients mail address</param>
        /// <returns>recipients mail address</returns>
        public string ConvertToSMTP(OutlookApplication application, string emailAddressType, string emailAddress)
        {
            try
            {
                if (null != application)
                {
                    // Only the type "EX" is resolved, compared case-sensitively. SMTP and other
                    // types go straight to the fallback.
                    if (emailAddressType == EXCHANGESERVER)
                    {
                        Recipient recipient = application.GetNamespace(MAPI).CreateRecipient(emailAddress);
                        // An address that does not resolve in the MAPI address book falls through
                        // and is returned as given.
                        if (recipient.Resolve())
                        {
                            string smtpAddress = GetSMTPAddress(recipient.AddressEntry);
                            if (!string.IsNullOrEmpty(smtpAddress))
                            {
                                return smtpAddress;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // COM and reflection failures are logged, not rethrown, so the caller still gets
                // the input address back.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), exception.Message, exception);
            }

            // Reached when application is null, the type is not "EX", resolution fails, or no SMTP
            // address was found.
            return emailAddress;
        } 
        #endregion
        #endregion

        #region Private Methods

        #region GetSMTPAddress

        /// <summary>
        /// Gets SMTP Address of exchange object
        /// </summary>
        /// <param name="addressEntry">AddressEntry object</param>
        /// <returns>Exchange user/distributionlist object</returns>
        private static string GetSMTPAddress(AddressEntry addressEntry)
        {
            if (null != addressEntry)
            {
                // Any user type other than an Exchange user is queried as a distribution list.
                string getUserInfoMethodName = GetUserInfoMethodName(addressEntry.AddressEntryUserType);
                // Late-bound by name, so the constants must match the Outlook object model members
                // exactly. A mismatch throws, and ConvertToSMTP catches it.
                object exchangeUserInfoObject = addressEntry.GetType().InvokeMember(getUserInfoMethodName, BindingFlags.InvokeMethod, null, addressEntry, new object[] { });
                if (null != exchangeUserInfoObject)
                {
                    try
                    {
                        DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                        // The string is read out before the finally block releases the COM object
                        // it came from.
                        return exchangeUserInfoObject.GetType().InvokeMember(PRIMARYSMTPADDRESS, BindingFlags.GetProperty, null, exchangeUserInfoObject, new object[] { }).ToString();
                    }
                    finally
                    {
                        // Released in finally, so the COM reference is freed even when reading the
                        // property throws.
                        Marshal.ReleaseComObject(exchangeUserInfoObject);
                    }
                }
            }

            return string.Empty;
        }
        #endregion

        #region private static string GetUserInfoMethodName(OlAddressEntryUserType userType)

        /// <summary>
        /// Get User Info Method Name
        /// </summary>
        /// <param name="userType">User Type</param>
        /// <returns>User Info</returns>
        private static string GetUserInfoMethodName(OlAddressEntryUserType userType)
        {
            string methodName = string.Empty;

            // Only olExchangeUserAddressEntry maps to GetExchangeUser; every other value maps to
            // GetExchangeDistributionList.
            if (userType == OlAddressEntryUserType.olExchangeUserAddressEntry)
            {
                methodName = GETEXCHANGEUSER;
            }
            else
            {
                methodName = GETEXCHANGEDISTRIBUTIONLIST;
            }

            return methodName;
        }
        #endregion 
        #endregion
    }
}
