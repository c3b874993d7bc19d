/*
 * Supplies the Contact button of an inspector ribbon: its feature name, localized caption and
 * image, and the menu markup it returns on request. GetContent rebuilds the menu from the item
 * open in the inspector. It picks the email or contact variant from the item type, unless a
 * configuration flag turns the menu off.
 */
using System.Windows.Forms;

using Office = Microsoft.Office.Core;

using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    public class InspectorContactRibbonItem : AbstractInspectorRibbonItem
    {
        #region Variables

        /// <summary>
        /// Starts as an empty menu so GetContent has something to render when no inspector is
        /// wrapped.
        /// </summary>
        private RibbonContactMenu ribbonContactMenu = new RibbonContactMenu();

        #endregion

        public InspectorContactRibbonItem(InspectorRibbonTab.AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            FeatureName = "Common.Contact";
            Caption = OILanguageController.GetInstance.Call.Contact;
            Image = OutlookIntegration2010.Properties.Resources.contact_png32;
            
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override string GetContent()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            if (null != WrappedInspector)
            {
                // The menu is rebuilt on every call from the inspector's current item, so it
                // follows whatever item is open.
                ribbonContactMenu = WrappedInspector.Manager.ThisAddIn.RibbonContactMenuManager.PopulateContactMenu(WrappedInspector.Inspector.CurrentItem) as RibbonContactMenu;
            }

            // When the mail control flag equals "1" no menu is built and an empty string is
            // returned; any other value shows a menu.
            if (GetConfigParameters.GetConfigParamters.GetOutlookMailControlFlag() != "1")  
            {
                // Mail items get the email context menu; every other item type, or the earlier menu
                // without a wrapped inspector, gets the contact menu.
                if (null != WrappedInspector && WrappedInspector.Inspector.CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                    return ribbonContactMenu.ShowEmailContextMenu(0, 0);
                }
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

                return ribbonContactMenu.ShowContactContextMenu(0, 0, false);
            }

            else return "";
        }

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            
            // The caption is read again from the language controller before the base update runs,
            // so the button follows the current language.
            Caption = OILanguageController.GetInstance.Call.Contact;
            base.UpdateLanguage();
            
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }     
    }
}
