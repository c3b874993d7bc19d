namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Lorvolin.LoggerIF;
    using stdole;

    /// <summary>
    /// Inherit the class AxHost
    /// </summary>
    public class IPictureDispConverter : AxHost
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IPictureDispConverter"/> class.
        /// </summary>
        public IPictureDispConverter()
            : base(null)
        {
            // No ActiveX class id is passed, because no control is created here.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region GetIPictureDispFromPicture method

        /// <summary>
        /// Get the IPictureDisp format file from a picture
        /// </summary>
        /// <param name="image">The actual image object(bmp/gif)</param>
        /// <returns>Return as IPictureDisp object</returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1045:DoNotPassTypesByReference",
            MessageId = "0#",
            Justification = "This method converts the JIT file to IPictureDisp format, so not passing the value by reference")]
        public static IPictureDisp GetIPictureDispFromPicture(Image image)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            // AxHost.GetIPictureDispFromPicture is protected, so it can be reached only from a
            // subclass. This static wrapper makes it public and casts the result to the OLE
            // picture type.
            return (IPictureDisp)AxHost.GetIPictureDispFromPicture(image);
        }
        #endregion
    }
}
