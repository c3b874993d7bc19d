namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab
{
    using Microsoft.Office.Core;
    using stdole;
    using Lorvolin.CA.OutlookIntegration2010.Explorer;
    using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems;
    using Lorvolin.LoggerIF;
    /// <summary>
    /// Provides the methods called by Explorer event handlers.
    /// </summary>
    /// <remarks>
    /// This type echos the event sink interface provided in the native object model.
    /// The primary difference is that this type uses a string identifier to specify the 
    /// item and operation.
    /// </remarks>
    internal class ExplorerRibbonTab : AbstractExplorerRibbonTab
    {

        #region Constructor/Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ExplorerRibbonTab"/> class.
        /// </summary> For generated item 
        /// <param name="ribbon"></param>
        public ExplorerRibbonTab(WrappedExplorer wrappedExplorer, IRibbonUI ribbon)
            : base(wrappedExplorer, ribbon)
        {
            // The name is set here in the constructor, so it is already in place when Initialize
            // and any ribbon callback run.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.Name = "Lorvolin PBX";
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion
        /// <summary>
        /// Initialize Controller
        /// </summary>
        public override void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            #region Addhandler
            // Clearing first lets Initialize run more than once without Add failing on a key that
            // is already present, because each ribbon item is keyed by a unique string.
            RibbonItemCollection.Clear();
            
            //Answer
            RibbonItemCollection.Add(
                "Answer",
                new AnswerRibbonItem(this));
            
            // CallHistory
            RibbonItemCollection.Add(
                "CallHistory",
                new CallHistoryRibbonItem(this));
                
            // HangUp
            RibbonItemCollection.Add(
                "HangUp",
                new HangUpRibbonItem(this));
                
            // CallStatus
            RibbonItemCollection.Add(
                "CallStatus",
                new CallControlRibbonItem(this));
                
            // Dial
            RibbonItemCollection.Add(
                "CallComboBox",
                new DialRibbonItem(this));
                
            // Contact
            RibbonItemCollection.Add(
                "Contact",
                new ContactRibbonItem(this));
                
            // ParkRetrieve
            RibbonItemCollection.Add(
                "ParkRetrieve",
                new ParkRetrieveRibbonItem(this));

            //PresenceSettingsItem
            RibbonItemCollection.Add(
                "PresenceSettingsItem",
                new PresenceSettingRibbonItem(this));

            //PresenceItem
            RibbonItemCollection.Add(
                "PresenceItem",
                new PresenceRibbonItem(this));
            #endregion

            // The base is initialized only after the collection is filled, so anything it does
            // with the items sees all nine of them.
            base.Initialize();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// This Callback method Helps to Get the cosrrect Purple Image.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public IPictureDisp GetImage(IRibbonControl control)
        {
            // The ribbon calls this callback for every control that names it. The control's Tag is
            // the key into RibbonItemCollection, so the Tag in the ribbon markup must match one of
            // the keys added in Initialize exactly.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetImage(control);
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                // A Tag with no registered item gets no image, and the call does not throw.
                return null;
            }
        }

        #region generated code
        /// <summary>
        /// CallBack method called when a ribbon button is clicked
        /// </summary>
        /// <param name="control"></param>
        public void OnAction(IRibbonControl control)
        {
            // Clicks on controls whose Tag has no registered item are ignored, and nothing is
            // raised back to the ribbon.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                ribbonItem.OnAction(control);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// CallBack method called when the Online button is toggled On/Off
        /// </summary>
        /// <param param name="control"></param>
        /// <param param name="flip"></param>
        public void OnToggleAction(IRibbonControl control, bool flip)
        {
            // The flip value from the ribbon is not passed on. The item must work out its own
            // pressed state, and GetPressed reports that state back.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            
            if (null != ribbonItem)
            {
                ribbonItem.OnToggleAction();
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        #region for dynamic control label

        /// <summary>
        /// Used for label in the ribbon bar, each ribbon control has a tag which can be used for seperating the controls
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetLabel(IRibbonControl control)
        {
            // An unknown Tag gives an empty label rather than null, so the ribbon always receives
            // a string.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetLabel();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }
        #endregion
        /// <summary>
        /// visible
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool GetVisible(IRibbonControl control)
        {
            // An unknown Tag hides the control, so a control left unregistered in Initialize does
            // not show on the ribbon.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetVisible();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Used for the Enabling the Ribbon Controls
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool GetEnabled(IRibbonControl control)
        {
            // An unknown Tag disables the control, so no action can reach an item that does not
            // exist.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetEnable();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Used for Pressing the Toggle button actions
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public bool GetPressed(IRibbonControl control)
        {
            // An unknown Tag shows a toggle as not pressed.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetPressed();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return false;
            }
        }
        
        /// <summary>
        /// Get Content Actions
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetContent(IRibbonControl control)
        {
            // This returns dynamic menu markup from the item. An empty string is returned when no
            // item matches.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetContent();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }
        /// <summary>
        /// This method is called when the Ribbon Controls actaully changes.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="text"></param>
        public void OnChange(IRibbonControl control, string text)
        {
            // Text typed into a control such as the dial combo box goes to the item registered
            // under that control's Tag.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                ribbonItem.OnChange(text);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        
        /// <summary>
        /// Updates the item count icons
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public int GetItemCount(IRibbonControl control)
        {
            // An unknown Tag reports zero entries, so GetItemLabel is not called for it.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetItemCount();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return 0;
            }
        }

        /// <summary>
        /// Used for ComboBox
        /// </summary>
        /// <param name="control"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetItemLabel(IRibbonControl control, int index)
        {
            // The index is passed on unchanged. Staying within the count returned by GetItemCount
            // is left to the item.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetItemLabel(index);
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Gets the text of the ribbon control
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public string GetText(IRibbonControl control)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            //get a reference of the selected button
            ExplorerRibbonItems.AbstractExplorerRibbonItem ribbonItem = this.GetExplorerRibbonItem(control.Tag);
            if (null != ribbonItem)
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                //call the subclasses method
                return ribbonItem.GetText();
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// This looks up the item by its key. It returns null for a Tag that is not registered, and
        /// every callback above checks for that null. The key must match exactly, letter case
        /// included. A null Tag is passed directly to ContainsKey.
        /// </summary>
        private ExplorerRibbonItems.AbstractExplorerRibbonItem GetExplorerRibbonItem(string tag)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (this.RibbonItemCollection.ContainsKey(tag))
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return this.RibbonItemCollection[tag];
            }
            else
            {
                DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                return null;
            }
        }
    }
}
