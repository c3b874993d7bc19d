using System;
using System.Drawing;
using System.Reflection;
using System.Security;
using System.Text;
using Lorvolin.CA.OutlookIntegration2010.AddIn;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls;
using Lorvolin.LoggerIF;
using Microsoft.Office.Core;
using stdole;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// Presence setting menu of the Explorer's Ribbon: one entry per presence state the CA server
    /// offers; choosing one sets the user's presence at the server. The item's label and image
    /// show the user's current state.
    /// </summary>
    public class PresenceSettingRibbonItem : AbstractExplorerRibbonItem
    {
        #region ctor & Initialize

        /// <summary>
        /// Constructor
        /// </summary>
        public PresenceSettingRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            FeatureName = "Presence.Setting";
            Caption = OILanguageController.GetInstance.Presence.PresenceTitle;
            Image = Resources.presence_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialization of the presence setting item
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            base.Initialize();

            // The server may have reported the state before this window opened.
            UpdatePresence();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Ribbon callbacks

        /// <summary>
        /// Event to retrieve the menu of the presence states
        /// </summary>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            StringBuilder menu = new StringBuilder();
            menu.Append(RibbonXControls.GetRibbonXmlMenuInitialize);
            try
            {
                foreach (string presenceState in WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceStates)
                {
                    // The state is the button's id: the click handler reads the chosen state from it.
                    menu.AppendFormat(
                        "<button id=\"{0}\" tag=\"PresenceSettingsItem\" label=\"{0}\" getImage=\"PresenceButtonGetPresenceItemImage\" onAction=\"PresenceButtonMenuItemClicked\" />",
                        SecurityElement.Escape(presenceState));
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }
            menu.Append(RibbonXControls.GetRibbonXmlMenuEnd);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return menu.ToString();
        }

        /// <summary>
        /// A presence state was chosen from the menu (control.Id is the state)
        /// </summary>
        public override void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                if ((null != control) && WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceStates.Contains(control.Id))
                {
                    // The label and image change when the server reports the new state.
                    WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.SetPresence(control.Id);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Image of a menu entry (control.Id is its state) or of the item itself (the current state)
        /// </summary>
        public override IPictureDisp GetImage(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            Image image = Image;
            if ((null != control) && WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceStates.Contains(control.Id))
            {
                image = GetPresenceImage(control.Id);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return IPictureDispConverter.GetIPictureDispFromPicture(image);
        }

        #endregion

        #region Protected - Event Handling

        /// <summary>
        /// Connect events
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                base.ConnectEvents();
                WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceUpdated += AccountManagerPresenceUpdated;
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                base.DisconnectEvents();
                WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceUpdated -= AccountManagerPresenceUpdated;
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update display language
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Only the caption without a state is a translated text.
            UpdatePresence();
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The menu can be opened only when the server offers presence states
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceStates.Count > 0;
        }

        /// <summary>
        /// The server reported the presence states or the user's own state
        /// </summary>
        private void AccountManagerPresenceUpdated(object sender, EventArgs e)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The label is set here and not only in UpdateUI, which runs only while the item is
            // visible and enabled.
            UpdatePresence();
            UpdateAvailability();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Private

        /// <summary>
        /// Label and image of the item show the user's current state
        /// </summary>
        private void UpdatePresence()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                string presenceState = WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.PresenceState;
                if (string.IsNullOrEmpty(presenceState))
                {
                    Caption = OILanguageController.GetInstance.Presence.PresenceTitle;
                    Image = Resources.presence_png32;
                }
                else
                {
                    Caption = presenceState;
                    Image = GetPresenceImage(presenceState);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Image of a presence state; a state without its own image gets the presence image
        /// </summary>
        /// <param name="presenceState">State as the CA server names it</param>
        private static Image GetPresenceImage(string presenceState)
        {
            switch (presenceState)
            {
                case "Available":
                    return Resources.presence_available_png32;
                case "Busy":
                    return Resources.presence_busy_png32;
                case "Away":
                    return Resources.presence_away_png32;
                case "Offline":
                    return Resources.presence_offline_png32;
                default:
                    return Resources.presence_png32;
            }
        }

        #endregion
    }
}
