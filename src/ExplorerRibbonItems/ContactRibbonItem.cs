/*
 * Provides a contact button on the explorer ribbon whose state and drop-down menu follow the
 * explorer's selection. ConnectEvents subscribes to selection changes, and each change asks the
 * base item to refresh availability. CheckEnabled decides from the selection whether the button is
 * active, and records in isMailitem whether a mail item or a contact item enabled it. When the
 * menu opens, GetContent builds the menu from the current selection and uses that flag to pick the
 * mail or the contact form. It therefore relies on CheckEnabled having run for the same selection.
 */
namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
    using Lorvolin.CA.OutlookIntegration2010.GetConfigParameters;
    using Lorvolin.CA.OutlookIntegration2010.Helper;
    using Lorvolin.CA.OutlookIntegration2010.Properties;
    using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
    using Lorvolin.LoggerIF;
    /// <summary>
    /// Define the class of ContactRibbonItem.
    /// </summary>
    public class ContactRibbonItem : AbstractExplorerRibbonItem
    {
        /// <summary>
        /// True if the selected item is mailitem.
        /// False if the selected item is contactitem.
        /// </summary>
        private bool isMailitem;

        /// <summary>
        /// Starts as an empty menu and is replaced by the one the add-in's contact menu manager
        /// returns whenever the selection holds at least one item.
        /// </summary>
        private RibbonContactMenu ribbonContactMenu = new RibbonContactMenu();

        /// <summary>
        /// Initializes
        /// </summary>
        /// <param name="ribbonTab">Specify AbstractExplorerRibbonTab</param>
        public ContactRibbonItem(AbstractExplorerRibbonTab ribbonTab)
            :
              base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.FeatureName = "Common.Contact";
            this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.Contact;
            this.Image = Resources.contact_png32;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Get Ribbon GetContent.
        /// </summary>
        /// <returns>strContextMenu</returns>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The selection is read fresh each time the menu opens rather than reused from the
            // last selection change.
            Selection selection = this.WrappedExplorer.Explorer.Selection;

            // Receive contact information from selected items and generate contact menu.
            this.PopulateContactMenu(selection);
            if (isMailitem)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // The returned string is the menu content handed back to the ribbon, built here in
                // its email form.
                return this.ribbonContactMenu.ShowEmailContextMenu(0, 0);
            }
            else
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // isMailitem only becomes true for exactly one selected mail item, so a selection
                // that enabled the button through a contact takes this branch.
                return this.ribbonContactMenu.ShowContactContextMenu(0, 0, true);
            }
        }

        /// <summary>
        /// Update language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The caption is refreshed before the base step so that step sees the new language's
            // text.
            this.Caption = Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.Contact;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Checks the feature can be Activated or not.
        /// </summary>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Stays false unless a qualifying item is found. An empty selection, a selection with
            // neither a lone mail item nor a contact, or a mail-control flag equal to "1" all
            // leave the button disabled.
            bool isEnabled = false;
            try
            {
                Selection selection = this.WrappedExplorer.Explorer.Selection;
                if (null != selection)
                {
                    // Outlook selection indexes start at 1, so the loop runs from 1 to Count
                    // inclusive.
                    for (int itemIndex = 1; itemIndex <= selection.Count; itemIndex++)
                    {
                        // The flag is read again on every pass, and while it equals "1" no item
                        // can enable the button.
                        if (GetConfigParamters.GetOutlookMailControlFlag() != "1")
                        {
                            // A mail item counts only when it is the sole selected item. For
                            // example, two selected mails skip this branch on both passes, and
                            // with no contact among them the button stays disabled.
                            if ((selection[itemIndex] is MailItem) && (selection.Count == 1))
                            {
                                this.isMailitem = true;
                                isEnabled = true;

                                // Code for NS1000 integration
                                MailItem mailItem = (MailItem)selection[itemIndex];
                                // For a message whose X-Mailer header contains "NS1000", the
                                // button also needs a non-empty Caller-ID header. Without one the
                                // button stays disabled, although isMailitem is already true.
                                string versionString = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "X-Mailer");
                                if (!string.IsNullOrEmpty(versionString) && versionString.Contains("NS1000"))
                                {
                                    string callerId = ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "Caller-ID");
                                    if (string.IsNullOrEmpty(callerId))
                                    {
                                        isEnabled = false;
                                    }
                                }
                                // End of NS1000

                                break;
                            }
                            else if (selection[itemIndex] is ContactItem)
                            {
                                // The first contact found decides, even when other items come
                                // before it, so a multi-item selection holding one contact enables
                                // the button in contact mode.
                                this.isMailitem = false;
                                isEnabled = true;
                                break;
                            }
                        }
                    }
                }

                // The selection COM object is released once the check is done, and the local
                // reference is dropped.
                Marshal.ReleaseComObject(selection);
                selection = null;

                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return isEnabled;
            }
            catch (System.Exception)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // An exception returns whatever isEnabled held at that moment, which can be true
                // if a later step threw after an item was accepted.
                return isEnabled;
            }
        }

        /// <summary>
        /// Connect events: the selection decides the button's state.
        /// </summary>
        protected override void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // SelectionChange is reached through the ExplorerEvents_10_Event interface, so the
                // explorer is cast to it before subscribing. If the base call throws, the
                // subscription is skipped and the error is only logged.
                base.ConnectEvents();
                ((ExplorerEvents_10_Event)this.WrappedExplorer.Explorer).SelectionChange += new ExplorerEvents_10_SelectionChangeEventHandler(Explorer_SelectionChange);
            }
            catch (System.Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events.
        /// </summary>
        protected override void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Removing a newly created delegate works because delegates compare equal by
                // target and method, so it matches the one added in ConnectEvents.
                base.DisconnectEvents();
                ((ExplorerEvents_10_Event)this.WrappedExplorer.Explorer).SelectionChange -= new ExplorerEvents_10_SelectionChangeEventHandler(Explorer_SelectionChange);
            }
            catch (System.Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message, e);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Explorer selection change.
        /// </summary>
        private void Explorer_SelectionChange()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Hands the refresh to the base item's UpdateAvailability, which keeps the button's
            // state tied to the new selection.
            this.UpdateAvailability();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Populates contact menu.
        /// </summary>
        /// <param name="selection">selection are selected items</param>
        private void PopulateContactMenu(Selection selection)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != selection)
            {
                // With one item, the manager builds the whole menu from it. With more than one,
                // the manager's list is cleared first so items from an earlier selection do not
                // carry over, each item is added, and then the assembled menu is fetched. An empty
                // selection leaves the previous menu in place.
                if (selection.Count == 1)
                {
                    ribbonContactMenu = this.WrappedExplorer.Manager.ThisAddIn.RibbonContactMenuManager.PopulateContactMenu(selection[1]) as RibbonContactMenu;
                }

                else if (selection.Count > 1)
                {
                    this.WrappedExplorer.Manager.ThisAddIn.RibbonContactMenuManager.ClearListItems();
                    for (int indexValue = 1; indexValue <= selection.Count; indexValue++)
                    {
                        this.WrappedExplorer.Manager.ThisAddIn.RibbonContactMenuManager.PopulateContactMenuForContacts(selection[indexValue]);
                    }
                    this.ribbonContactMenu = this.WrappedExplorer.Manager.ThisAddIn.RibbonContactMenuManager.GetContactMenu() as RibbonContactMenu;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
