/*
 * Routes Office ribbon callbacks for one inspector to item objects kept in a dictionary keyed by
 * the control's Tag. Each public callback (image, label, visibility, enabled state, combo box
 * count, labels and text, content, action, change) looks up the item by tag and forwards the call
 * to it. When the control is null or no item matches, the callback returns a fallback: null, an
 * empty string, false or 0. Derived tabs fill the dictionary and then call Initialize, which
 * initializes the items and then runs ConnectEvent. Deinitialize reverses both steps. Invalidate
 * moves to the UI thread before asking the ribbon to redraw, which makes Office query these
 * callbacks again.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Lorvolin.CA.OutlookIntegration2010.Inspector;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
using Microsoft.Office.Core;
using stdole;

using Outlook = Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Language;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab
{
    public abstract class AbstractInspectorRibbonTab
    {
        #region Field

        private string name;
        /// <summary>
        /// Ribbon UI handle. It can be supplied after construction through SetRibbonInstance.
        /// Invalidate skips the redraw while it is null.
        /// </summary>
        private IRibbonUI ribbon;
        /// <summary>
        /// Gives access to the add-in controller, whose UI thread accessor Invalidate uses and
        /// whose managers derived tabs subscribe to.
        /// </summary>
        private WrappedInspector wrappedInspector;
        #endregion

        #region Property
        protected string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Only the reference is read-only. Derived tabs add and clear entries through it, and
        /// every callback lookup reads from it.
        /// </summary>
        protected Dictionary<string, AbstractInspectorRibbonItem> RibbonItemCollection
        {
            get { return this.ribbonItemCollection; }
        }

        public IRibbonUI Ribbon
        {
            get { return this.ribbon; }
            set { this.ribbon = value; }
        }

        public WrappedInspector WrappedInspector
        {
            get { return this.wrappedInspector; }
            set { this.wrappedInspector = value; }
        }
        #endregion
        /// <summary>
        /// Keys are matched against IRibbonControl.Tag with the default comparer, so matching is
        /// exact and case-sensitive. A tag with no entry makes every callback fall back to its
        /// default value.
        /// </summary>
        private Dictionary<string, AbstractInspectorRibbonItem> ribbonItemCollection = new Dictionary<string, AbstractInspectorRibbonItem>();

        #region Constructor
        /// <summary>
        /// The ribbon can be unknown when the tab is built and passed in later through
        /// SetRibbonInstance.
        /// </summary>
        protected AbstractInspectorRibbonTab(WrappedInspector wrappedInspector, IRibbonUI ribbon)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.WrappedInspector = wrappedInspector;
            this.Ribbon = ribbon;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
        #region Public Method
        public void SetRibbonInstance(IRibbonUI ribbonUI)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.Ribbon = ribbonUI;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Items are initialized in dictionary enumeration order. An exception from any item is
        /// logged and ends the method, so later items and ConnectEvent are skipped for that call.
        /// </summary>
        public virtual void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                foreach (AbstractInspectorRibbonItem ribbonItem in this.ribbonItemCollection.Values)
                {
                    ribbonItem.Initialize();
                }
                this.ConnectEvent();
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Unlike Initialize, there is no try block here. An exception from an item goes to the
        /// caller, and DisconnectEvent does not run.
        /// </summary>
        public virtual void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            foreach (AbstractInspectorRibbonItem ribbonItem in this.ribbonItemCollection.Values)
            {
                ribbonItem.Deinitialize();
            }

            this.DisconnectEvent();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Empty hook that derived tabs override to subscribe to events. It runs only after every
        /// item has been initialized.
        /// </summary>
        protected virtual void ConnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        protected virtual void DisconnectEvent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Returns null for a missing control or an unknown tag, which leaves the control without
        /// an image.
        /// </summary>
        public virtual IPictureDisp GetImage(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return item.GetImage();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Presses are forwarded only to a matching item. A press on a control whose tag is not in
        /// the dictionary is silently ignored.
        /// </summary>
        public void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    item.OnAction();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Returns 0 for an unmatched control, so the ribbon shows an empty drop-down.
        /// </summary>
        public int GetComboBoxItemCount(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            int itemCount = 0;
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    itemCount = item.GetComboBoxItemCount();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return itemCount;
        }

        /// <summary>
        /// The index is passed to the item unchanged. This method does no range check.
        /// </summary>
        public string GetComboBoxItemLabel(IRibbonControl control, int index)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string label = string.Empty;
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    label = item.GetComboBoxItemLabel(index);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return label;
        }

        public string GetComboBoxText(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string text = string.Empty;
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    text = item.GetComboBoxText();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return text;
        }

        /// <summary>
        /// Passes the text the user typed or picked in a combo box to the matching item.
        /// </summary>
        public void OnChange(IRibbonControl control, string text)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    item.OnChange(text);
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        public virtual string GetLabel(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            string text = string.Empty;

            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    text = item.GetLabel();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return text;
        }

        /// <summary>
        /// Unknown controls default to hidden, so a tag missing from the dictionary hides its
        /// control instead of showing it with no behaviour.
        /// </summary>
        public virtual bool GetVisible(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool visible = false;
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    visible = item.GetVisible();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return visible;
        }

        /// <summary>
        /// Unknown controls default to disabled.
        /// </summary>
        public virtual bool GetEnabled(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool enable = false;
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    enable = item.GetEnable();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return enable;
        }

        public virtual string GetContent(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (null != control)
            {
                AbstractInspectorRibbonItem item = this.GetRibbonItem(control.Tag);
                if (null != item)
                {
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return item.GetContent();
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return string.Empty;
        }
        #endregion

        #region Protected Method
        /// <summary>
        /// Example: called on an event thread, InvokeRequired is true, so the method queues itself
        /// with BeginInvoke and returns at once without waiting and without logging its exit. The
        /// queued call runs on the UI thread, finds InvokeRequired false, and invalidates the
        /// ribbon. Exceptions are logged, including one from a null link in the WrappedInspector
        /// chain.
        /// </summary>
        protected void Invalidate()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                if (this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    this.WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() =>
                        {
                            this.Invalidate();
                        }));

                    return;
                }

                if (null != this.Ribbon)
                {
                    this.Ribbon.Invalidate();
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Returns null for a null or empty tag. The ContainsKey check avoids a
        /// KeyNotFoundException for tags with no item.
        /// </summary>
        private AbstractInspectorRibbonItem GetRibbonItem(string tag)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (!string.IsNullOrEmpty(tag))
            {
                if (this.RibbonItemCollection.ContainsKey(tag))
                {
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return this.RibbonItemCollection[tag];
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }
        #endregion
    }
}
