using System;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Common.MessageBox;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Shows the add-in's message boxes: modal boxes, and one modeless box at a time. Called on the
    /// UI thread.
    /// </summary>
    public class MessageBoxManager
    {
        #region Fields

        /// <summary>
        /// The only instance.
        /// </summary>
        private static readonly MessageBoxManager instance = new MessageBoxManager();

        /// <summary>
        /// The open modeless box; null when none is open.
        /// </summary>
        private MessageBoxForm modelessMessageBox;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the only instance.
        /// </summary>
        public static MessageBoxManager Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a modeless box without buttons, closing the one already open.
        /// </summary>
        /// <param name="category">Heading above the message.</param>
        /// <param name="message">The message.</param>
        /// <param name="caption">Window title.</param>
        public void ShowModelessMessageBox(string category, string message, string caption)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                CloseModelessMessageBox();
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), category + ": " + message);
                modelessMessageBox = new MessageBoxForm(caption, category, message);
                modelessMessageBox.FormClosed += ModelessMessageBoxFormClosed;
                modelessMessageBox.Show();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Closes the modeless box, if one is open.
        /// </summary>
        public void CloseModelessMessageBox()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                MessageBoxForm form = modelessMessageBox;
                if (null != form)
                {
                    modelessMessageBox = null;
                    form.FormClosed -= ModelessMessageBoxFormClosed;
                    form.Close();
                    form.Dispose();
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Shows a modal box with an OK button and no icon.
        /// </summary>
        /// <param name="category">Window title.</param>
        /// <param name="message">The message.</param>
        public void ShowModalMessageBox(string category, string message)
        {
            ShowModalMessageBox(category, message, MessageBoxForm.ButtonType.OK, MessageBoxForm.IconType.None);
        }

        /// <summary>
        /// Shows a modal box and returns when the user closes it.
        /// </summary>
        /// <param name="category">Window title.</param>
        /// <param name="message">The message.</param>
        /// <param name="buttonType">Buttons to show.</param>
        /// <param name="iconType">Icon to show.</param>
        public void ShowModalMessageBox(string category, string message, MessageBoxForm.ButtonType buttonType, MessageBoxForm.IconType iconType)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), category + ": " + message);
                using (MessageBoxForm form = new MessageBoxForm(category, message, buttonType, iconType))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Forgets the modeless box when it was closed other than by CloseModelessMessageBox.
        /// </summary>
        private void ModelessMessageBoxFormClosed(object sender, FormClosedEventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (ReferenceEquals(sender, modelessMessageBox))
            {
                modelessMessageBox = null;
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion
    }
}
