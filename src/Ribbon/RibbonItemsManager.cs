/*
 * Acts as the Outlook ribbon extension. Office asks GetCustomUI for the XML of each ribbon ID,
 * then calls the public callbacks here for labels, images, visibility, state and clicks. Most
 * callbacks turn control.Context into a wrapper through the explorer or inspector manager, look up
 * the tab object registered for that wrapper in one of three dictionaries, and forward the call to
 * it. When no tab is found they return empty string, null, false or zero. The IRibbonUI received
 * in RibbonLoad is shared with the tabs and used to invalidate the UI. SetInspectorManager and
 * SetExplorerManager must run before Office fires window-specific callbacks, and AddInspector
 * registers tabs only after RibbonLoad has supplied the ribbon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using stdole;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.Ribbon
{
    /// <summary>
    /// Office invokes ribbon callbacks by name through COM, so the class must be visible to COM for
    /// any of the public callback methods below to be reached.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RibbonItemsManager : Microsoft.Office.Core.IRibbonExtensibility, IRibbonItemsManager
    {
        /// <summary>
        /// Set only by RibbonLoad and null until then. AddInspector refuses to register while it is
        /// null, and Invalidate skips the refresh.
        /// </summary>
        private IRibbonUI ribbon;
        /// <summary>
        /// Returns the same instance the tabs received. It is null until RibbonLoad has run.
        /// </summary>
        public IRibbonUI RibbonUI { get { return ribbon; } }

        /// <summary>
        /// Maps a control's Context back to a WrappedInspector. It stays null until
        /// SetInspectorManager is called, and the inspector lookup helpers dereference it without a
        /// null check.
        /// </summary>
        Inspector.InspectorManager inspectorManager;
        /// <summary>
        /// Maps Context to a WrappedExplorer and reaches the add-in controller for calls,
        /// dialed-number history, contact display and phone playback. It stays null until
        /// SetExplorerManager is called.
        /// </summary>
        Explorer.ExplorerManager explorerManager;

        /// <summary>
        /// Maps an Office ribbon ID to the embedded resource name of its XML. It is filled once in
        /// the constructor and only read afterwards, by GetCustomUI.
        /// </summary>
        private Dictionary<string, string> ribbonIdResourceCollection = new Dictionary<string, string>();
        /// <summary>
        /// Holds the call control tab for each inspector window. The dictionary uses the wrapper
        /// type's default equality, so a lookup succeeds only when the inspector manager returns a
        /// wrapper equal to the one passed to AddInspector.
        /// </summary>
        private Dictionary<Inspector.WrappedInspector, InspectorRibbonTab.InspectorCallControlRibbonTab> wrappedInspectorCollection = new Dictionary<Inspector.WrappedInspector, InspectorRibbonTab.InspectorCallControlRibbonTab>();
        /// <summary>
        /// Holds the explorer tab for each explorer window. AddExplorer fills it, RemoveExplorer
        /// drops entries, and GetSelectedExplorer and GetExplorerTabVisible read it.
        /// </summary>
        private Dictionary<Explorer.WrappedExplorer, ExplorerRibbonsTab.ExplorerRibbonTab> wrappedExplorerCollection = new Dictionary<Explorer.WrappedExplorer, ExplorerRibbonsTab.ExplorerRibbonTab>();
        /// <summary>
        /// Second per-inspector map, kept parallel to wrappedInspectorCollection. AddInspector and
        /// RemoveInspector update both maps for the same wrapper, so through these methods a
        /// wrapper ends up in both maps or in neither.
        /// </summary>
        private Dictionary<Inspector.WrappedInspector, InspectorRibbonTab.InspectorNS1000RibbonTab> wrappedInspectorNS1000RibbonCollection = new Dictionary<Inspector.WrappedInspector, InspectorRibbonTab.InspectorNS1000RibbonTab>();
        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        public RibbonItemsManager()
        {
            // The resource map must be filled before GetCustomUI runs, so it is built here rather
            // than in Initialize. Building it twice would throw, because Dictionary.Add rejects
            // duplicate keys.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InitializeRibbonIdResourceCollection();
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Set inspector manager
        /// </summary>
        public void SetInspectorManager(Inspector.InspectorManager inspectorManagerValue)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // The value is stored without validation. A null manager makes the inspector lookup
            // helpers throw NullReferenceException as soon as they receive a non-null control.
            inspectorManager = inspectorManagerValue;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Set explorer manager
        /// </summary>
        public void SetExplorerManager(Explorer.ExplorerManager explorerManagerValue)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // The value is stored as is. The explorer callbacks, the presence and contact actions,
            // dialing and phone playback all reach the add-in through this reference.
            explorerManager = explorerManagerValue;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        #endregion

        #region Common
        /// <summary>
        /// Receives the IRibbonUI from Office. Any tab already registered, including explorer tabs
        /// that AddExplorer built while ribbon was still null, gets the instance first. The field
        /// is then set so later AddInspector and Invalidate calls can use it.
        /// </summary>
        public void RibbonLoad(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            foreach (var wrappedInspector in wrappedInspectorCollection)
            {
                wrappedInspector.Value.SetRibbonInstance(ribbonUI);
            }
            foreach (var wrappedInspector in wrappedInspectorNS1000RibbonCollection)
            {
                wrappedInspector.Value.SetRibbonInstance(ribbonUI);
            }
            foreach (var wrappedExplorer in wrappedExplorerCollection)
            {
                wrappedExplorer.Value.SetRibbonInstance(ribbonUI);
            }
            ribbon = ribbonUI;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Does no work beyond logging. The resource map already exists from the constructor, and
        /// tabs are created per window by AddInspector and AddExplorer.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Only logs. Registered tabs are neither deinitialized nor cleared here; RemoveInspector
        /// and RemoveExplorer take them out per window.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Creates and initializes both inspector tabs for a window, skipping any map that already
        /// holds the wrapper. Returns true when at least one tab was added. A null wrapper, or a
        /// ribbon that has not been loaded yet, returns false and adds nothing.
        /// </summary>
        public bool AddInspector(Inspector.WrappedInspector wrappedInspector)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool returnValue = false;
            // Requiring the ribbon means inspector tabs are always constructed with a live
            // IRibbonUI. An inspector passed in before RibbonLoad is not registered by this call,
            // and RibbonLoad does not pick it up later.
            if ((wrappedInspector != null) && (null != ribbon))
            {
                if (!wrappedInspectorCollection.ContainsKey(wrappedInspector))
                {
                    InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = new InspectorRibbonTab.InspectorCallControlRibbonTab(wrappedInspector, ribbon);
                    // Initialize runs before the tab is stored. If it throws, the map is left
                    // unchanged and the exception propagates to the caller, since there is no try
                    // block here.
                    InspectorRibbonTab.Initialize();
                    wrappedInspectorCollection.Add(wrappedInspector, InspectorRibbonTab);
                    returnValue = true;
                }
                // This check is independent of the first map. For example, if only
                // wrappedInspectorCollection already holds the wrapper, only the second tab is
                // created and the method still returns true.
                if (!wrappedInspectorNS1000RibbonCollection.ContainsKey(wrappedInspector))
                {
                    InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = new InspectorRibbonTab.InspectorNS1000RibbonTab(wrappedInspector, ribbon);
                    InspectorRibbonTab.Initialize();
                    wrappedInspectorNS1000RibbonCollection.Add(wrappedInspector, InspectorRibbonTab);
                    returnValue = true;
                }

                // Runs whenever a non-null wrapper arrives with a loaded ribbon, even if both maps
                // already had it. Office therefore re-queries every callback on each such call.
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return returnValue;
        }

        /// <summary>
        /// Deinitializes the wrapper's tab and removes it from each inspector map that holds one.
        /// Returns true if either map had an entry, and false for null or an unknown wrapper. The
        /// ribbon is not invalidated here.
        /// </summary>
        public bool RemoveInspector(Inspector.WrappedInspector wrappedInspector)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool returnValue = false;

            if (wrappedInspector != null)
            {
                if (wrappedInspectorCollection.ContainsKey(wrappedInspector))
                {
                    // Deinitialize is called while the tab is still in the map, before Remove
                    // drops the only reference this class keeps to it.
                    wrappedInspectorCollection[wrappedInspector].Deinitialize();
                    wrappedInspectorCollection.Remove(wrappedInspector);
                    returnValue = true;
                }
                if (wrappedInspectorNS1000RibbonCollection.ContainsKey(wrappedInspector))
                {
                    wrappedInspectorNS1000RibbonCollection[wrappedInspector].Deinitialize();
                    wrappedInspectorNS1000RibbonCollection.Remove(wrappedInspector);
                    returnValue = true;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return returnValue;
        }

        /// <summary>
        /// Registers one explorer tab per window. The ribbon is not required, so the tab may be
        /// built with a null IRibbonUI and receive the real one later in RibbonLoad.
        /// </summary>
        public bool AddExplorer(Explorer.WrappedExplorer wrappedExplorer)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool returnValue = false;
            if (wrappedExplorer != null)
            {
                if (!wrappedExplorerCollection.ContainsKey(wrappedExplorer))
                {
                    ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = new ExplorerRibbonsTab.ExplorerRibbonTab(wrappedExplorer, ribbon);
                    ExplorerRibbonTab.Initialize();
                    wrappedExplorerCollection.Add(wrappedExplorer, ExplorerRibbonTab);
                    returnValue = true;
                }

                // Invalidate does nothing while ribbon is null, so an explorer added before
                // RibbonLoad causes no refresh.
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return returnValue;
        }

        /// <summary>
        /// Removes the explorer's entry from wrappedExplorerCollection. Returns true only when an
        /// entry existed; a null wrapper returns false without touching the map.
        /// </summary>
        public bool RemoveExplorer(Explorer.WrappedExplorer wrappedExplorer)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool returnValue = false;
            if (null != wrappedExplorer)
            {
                if (wrappedExplorerCollection.ContainsKey(wrappedExplorer))
                {
                    wrappedExplorerCollection.Remove(wrappedExplorer);
                    returnValue = true;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return returnValue;
        }

        /// <summary>
        /// Office passes the ribbon ID of the window being built. Known IDs return the text of the
        /// mapped embedded XML; any other ID returns an empty string, which gives that window no
        /// custom UI. GetResourceText returns null if the mapped name has no matching resource.
        /// </summary>
        public string GetCustomUI(string RibbonID)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // The dictionary lookup on the ribbon ID is case-sensitive, while the later
            // resource-name match in GetResourceText ignores case.
            if (ribbonIdResourceCollection.ContainsKey(RibbonID))
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return GetResourceText(ribbonIdResourceCollection[RibbonID]);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }
        #endregion

        #region UI controller - Outlook Explorer

        /// <summary>
        /// Get Tab label for explorer
        /// </summary>
        public string ExplorerTabGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            // The tab label comes from the language controller rather than the XML, so it follows
            // the current UI language. Only one tag has a label; any other tag, or a null control,
            // yields an empty string.
            if (null != control)
            {
                // A switch on a string compares ordinally and case-sensitively, and a null Tag
                // falls through to default.
                switch (control.Tag)
                {
                    case "Lorvolin PBX":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Common.LorvolinPBX;

                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get Group label
        /// </summary>
        public string ExplorerGroupGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            // The explorer resolves two group tags, call control and presence.
            // InspectorGroupGetLabel resolves call control and unified messaging instead.
            if (null != control)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.CallControl;

                    case "Presence":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Presence.PresenceTitle;

                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get Group image
        /// </summary>
        public stdole.IPictureDisp ExplorerGroupGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            // A new IPictureDisp is converted from the resource picture on every call. Unknown
            // tags and a null control return null.
            if (null != control)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.call_png);
                    case "Presence":
                        return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.presence_png32);
                    default:
                        return null;
                }
            }
            else
            {
                return null;
            }
        }

        #region Explorer Ribbon

        /// <summary>
        /// Finds the explorer tab behind a control. Context is cast with as, so a context that is
        /// not an Explorer reaches GetWrappedExplorer as null. Returns null for a null control, a
        /// wrapper that is not found, or an explorer never registered through AddExplorer. A null
        /// explorerManager throws here; the public callers catch and log it.
        /// </summary>
        private Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab GetSelectedExplorer(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != control)
            {
                Lorvolin.CA.OutlookIntegration2010.Explorer.WrappedExplorer wrappedExplorer = explorerManager.GetWrappedExplorer(control.Context as Microsoft.Office.Interop.Outlook.Explorer);
                // Both checks are needed. ContainsKey throws ArgumentNullException for a null key,
                // and the indexer throws KeyNotFoundException for an explorer the manager knows
                // but AddExplorer never registered.
                if (wrappedExplorer != null && wrappedExplorerCollection.ContainsKey(wrappedExplorer))
                {
                    return wrappedExplorerCollection[wrappedExplorer];
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// The explorer callbacks below share one pattern: resolve the tab, delegate to it, and on
        /// a missing tab or any exception return a neutral default. Exceptions are logged to the
        /// error log instead of reaching Office.
        /// </summary>
        public string ExplorerGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    // The Exit entry is written before GetLabel runs. If GetLabel throws, the
                    // catch logs the error and a second Exit entry follows.
                    return ExplorerRibbonTab.GetLabel(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Returns null both for an unresolved control and after a logged exception.
        /// </summary>
        public stdole.IPictureDisp ExplorerGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetImage(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Defaults to false, so controls of an unregistered explorer, or of a tab that throws, are
        /// reported as hidden.
        /// </summary>
        public bool ExplorerGetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetVisible(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Defaults to false, so the control is disabled when its tab cannot be resolved or throws.
        /// </summary>
        public bool ExplorerGetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetEnabled(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// The click is forwarded to the explorer tab. The ribbon is not invalidated afterwards,
        /// unlike the inspector OnAction callback.
        /// </summary>
        public void ExplorerOnAction(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    ExplorerRibbonTab.OnAction(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Called when a toggle button is pressed or released.  
        /// </summary>
        public void ExplorerOnToggleAction(IRibbonControl control, bool flip)
        {
            // flip carries the pressed state Office reports for the toggle button and is passed
            // through unchanged. A toggle from an unregistered explorer is ignored.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    ExplorerRibbonTab.OnToggleAction(control, flip);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Called when a button has been toggled, and the UI needs to show the new pressed state.  
        /// </summary>
        public bool ExplorerGetPressed(IRibbonControl control)
        {
            // Reports unpressed (false) when the explorer tab cannot be resolved or throws.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetPressed(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Get the contents of the currently selected item within a combo control.
        /// </summary>
        public string ExplorerGetContent(IRibbonControl control)
        {
            // Dynamic content is built by the explorer tab. An empty string comes back when no tab
            // is resolved or the tab throws.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetContent(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// This method is called when a combo's text area is modified by the user.
        /// </summary>
        public void ExplorerOnChange(IRibbonControl control, string text)
        {
            // The text typed into the combo box is passed to the tab unchanged. No invalidation
            // follows here, unlike OnComboBoxChange for inspectors.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    ExplorerRibbonTab.OnChange(control, text);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Called when a control needs to know its current text.  
        /// </summary>
        public string ExplorerGetText(IRibbonControl control)
        {
            // Falls back to an empty string when the tab is missing or fails.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetText(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Get the number of items in a combo control.
        /// </summary>
        public int ExplorerGetItemCount(IRibbonControl control)
        {
            // Returning 0 on failure gives Office an empty list, so it requests no item labels for
            // that control.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetItemCount(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return 0;
        }

        /// <summary>
        /// Get the label of a particular item in a combo control.
        /// </summary>
        public string ExplorerGetItemLabel(IRibbonControl control, int index)
        {
            // index is the zero-based position Office asks for, from 0 up to the count from
            // ExplorerGetItemCount minus one. It is passed to the tab without a range check here.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetItemLabel(control, index);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Custom method for determining whether to show Lorvolin PBX tab depending on whether main explorer or inspector
        /// </summary>
        public bool GetExplorerTabVisible(IRibbonControl control)
        {
            // Shows the tab only for the main explorer. A registered explorer returns its
            // IsMainExplorer flag; a null control, an unknown or unregistered window returns
            // false. There is no try block, so explorerManager must be set before Office calls
            // this.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != control)
            {
                Lorvolin.CA.OutlookIntegration2010.Explorer.WrappedExplorer wrappedExplorer = explorerManager.GetWrappedExplorer(control.Context as Microsoft.Office.Interop.Outlook.Explorer);
                if (null != wrappedExplorer)
                {
                    if (wrappedExplorerCollection.ContainsKey(wrappedExplorer))
                    {
                        DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                        return (wrappedExplorer.IsMainExplorer);
                    }
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }
        #endregion

        #region Call control button
        /// <summary>
        /// The control argument is ignored; every caller gets the same ringing picture, converted
        /// anew.
        /// </summary>
        public stdole.IPictureDisp CallControlButtonGetRingingMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.ringing_png32);
        }

        /// <summary>
        /// Returns the hold picture regardless of which control asks.
        /// </summary>
        public stdole.IPictureDisp CallControlButtonGetHoldMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.onhold_png32);
        }

        /// <summary>
        /// Returns the connected picture regardless of which control asks.
        /// </summary>
        public stdole.IPictureDisp CallControlButtonGetConnectedMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.busy_png32);
        }

        /// <summary>
        /// Returns the conference picture regardless of which control asks.
        /// </summary>
        public stdole.IPictureDisp CallControlButtonGetConferenceMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.conference_status_png32);
        }

        /// <summary>
        /// Tag is passed unchanged to the call manager's ShowContactItem. Nothing happens without
        /// an explorer manager or a control, and there is no try block, so a failure reaches
        /// Office.
        /// </summary>
        public void CallControlButtonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (explorerManager != null && null != control)
            {
                explorerManager.ThisAddIn.Controller.CallManager.ShowContactItem(control.Tag);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
        #endregion

        #region Preference > Presence control button
        /// <summary>
        /// Presence menu items go through the explorer tab's OnAction, the same path as
        /// ExplorerOnAction, so the tab tells them apart by the control it receives.
        /// </summary>
        public void PresenceButtonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    ExplorerRibbonTab.OnAction(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Get Presence item Image
        /// </summary>
        public stdole.IPictureDisp PresenceButtonGetPresenceItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            // Uses the explorer tab's GetImage, the same method ExplorerGetImage calls, and
            // returns null on a missing tab or an exception.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            try
            {
                Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab.ExplorerRibbonTab ExplorerRibbonTab = GetSelectedExplorer(control);
                if (null != ExplorerRibbonTab)
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return ExplorerRibbonTab.GetImage(control);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }
        #endregion

        #endregion
        #region UI controller - Outlook Inspector
        /// <summary>
        /// Get Tab label for inspector
        /// </summary>
        public string InspectorTabGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            // Same as ExplorerTabGetLabel but for inspector windows. The label does not depend on
            // which inspector asks.
            if (null != control)
            {
                switch (control.Tag)
                {
                    case "Lorvolin PBX":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Common.LorvolinPBX;

                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get Group label
        /// </summary>
        public string InspectorGroupGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            // Resolves the call control and unified messaging group labels from the language
            // controller by Tag, with an empty string for anything else.
            if (null != control)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.CallControl;

                    case "Unified Messaging":
                        return Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.NS1000.UnifiedMessaging;

                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get Group image
        /// </summary>
        public stdole.IPictureDisp InspectorGroupGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            // The unified messaging group uses the playback picture. As in the explorer version, a
            // new IPictureDisp is built on every call.
            if (null != control)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.call_png);

                    case "Unified Messaging":
                        return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.playbackphone_png32);

                    default:
                        return null;
                }
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region UI controller - Ribbon  "Lorvolin PBX" tab (Call Control) - Call Control group (call control table button)

        /// <summary>
        /// Get the inspector data associated with the ribbon in call control ribbon.
        /// </summary>
        /// <param name="control">Ribbon control information</param>
        /// <returns>Inspector data associated with the ribbon control</returns>
        private Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab GetSelectedCallControlRibbonInspector(Microsoft.Office.Core.IRibbonControl control)
        {
            // Inspector counterpart of GetSelectedExplorer, reading wrappedInspectorCollection.
            // Its callers have no try block, so a null inspectorManager or an exception in
            // GetWrappedInspector propagates to Office.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != control)
            {
                Lorvolin.CA.OutlookIntegration2010.Inspector.WrappedInspector wrappedInspector = inspectorManager.GetWrappedInspector(control.Context as Microsoft.Office.Interop.Outlook.Inspector);
                // The null test is needed because ContainsKey throws on a null key. The
                // ContainsKey test keeps the indexer from throwing for an inspector that was never
                // registered.
                if (wrappedInspector != null && wrappedInspectorCollection.ContainsKey(wrappedInspector))
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return wrappedInspectorCollection[wrappedInspector];
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Returns the call control tab's image, or null when the inspector has no registered tab.
        /// </summary>
        public stdole.IPictureDisp GetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetImage(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// The combo box getters only read; the change callback invalidates the ribbon after
        /// delegating, so Office queries every callback again.
        /// </summary>
        public string GetComboBoxText(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string returnText = string.Empty;
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                returnText = InspectorRibbonTab.GetComboBoxText(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return returnText;
        }

        /// <summary>
        /// index is passed to the tab unchanged. An unresolved inspector gets an empty label.
        /// </summary>
        public string GetComboBoxItemLabel(Microsoft.Office.Core.IRibbonControl control, int index)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string itemLabel = string.Empty;
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                itemLabel = InspectorRibbonTab.GetComboBoxItemLabel(control, index);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return itemLabel;
        }

        /// <summary>
        /// Returns zero when no tab is registered, which leaves the combo list empty.
        /// </summary>
        public int GetComboBoxItemCount(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            int count = 0;
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                count = InspectorRibbonTab.GetComboBoxItemCount(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return count;
        }

        /// <summary>
        /// Invalidation happens only when a tab was found. Text from an unregistered inspector is
        /// dropped without a refresh.
        /// </summary>
        public void OnComboBoxChange(Microsoft.Office.Core.IRibbonControl control, string text)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                InspectorRibbonTab.OnChange(control, text);
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// The call control action invalidates the ribbon after the tab handles it, so labels and
        /// enabled states are re-queried. An unresolved inspector does nothing.
        /// </summary>
        public void OnAction(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                InspectorRibbonTab.OnAction(control);
                Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Returns the tab's label, or an empty string when the inspector is not registered.
        /// </summary>
        public string GetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetLabel(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false for an unregistered inspector, which hides the control.
        /// </summary>
        public bool GetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetVisible(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Returns false for an unregistered inspector, which disables the control.
        /// </summary>
        public bool GetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetEnabled(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Returns the tab's content, or an empty string when the inspector has no call control
        /// tab.
        /// </summary>
        public string GetContent(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorCallControlRibbonTab InspectorRibbonTab = GetSelectedCallControlRibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetContent(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }
        #endregion

        #region UI controller - Inspector call control button
        /// <summary>
        /// Returns the call picture regardless of which control asks.
        /// </summary>
        public stdole.IPictureDisp ContactButtonGetCallMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.call_png);
        }

        /// <summary>
        /// Returns the email picture regardless of which control asks.
        /// </summary>
        public stdole.IPictureDisp ContactButtonGetEmailMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());               
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return Lorvolin.CA.OutlookIntegration2010.AddIn.IPictureDispConverter.GetIPictureDispFromPicture(Lorvolin.CA.OutlookIntegration2010.Properties.Resources.email_png);
        }

        /// <summary>
        /// Dials control.Tag through the add-in's call manager, reached via explorerManager even
        /// when the menu sits in an inspector. Without an explorer manager the click does nothing.
        /// Exceptions from dialing or from the history update are logged, not rethrown.
        /// </summary>
        public void CallRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (explorerManager != null && null != control)
            {
                try
                {
                    // If MakeCall throws, control jumps to the catch and the dialed-number history
                    // is not updated.
                    explorerManager.ThisAddIn.Controller.CallManager.MakeCall(control.Tag);

                    // The dialed-number history is updated only when the menu was used from an
                    // explorer, not from an inspector.
                    if (control.Context is Microsoft.Office.Interop.Outlook.Explorer)
                    {
                        explorerManager.ThisAddIn.Controller.SettingsManager.UpdateDialedNumber(control.Tag);
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Composes a message to the single address in Tag, wrapped in a one-element EmailInfo list
        /// because Compose takes a list. It needs inspectorManager and has no try block, so a
        /// failure in Compose reaches Office.
        /// </summary>
        public void EmailRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (inspectorManager != null && null != control)
            {
                List<Lorvolin.CA.OutlookIntegrationCommon.Contact.EmailInfo> listEmail = new List<Lorvolin.CA.OutlookIntegrationCommon.Contact.EmailInfo>();
                Lorvolin.CA.OutlookIntegrationCommon.Contact.EmailInfo email = new Lorvolin.CA.OutlookIntegrationCommon.Contact.EmailInfo();
                email.Email = control.Tag;
                listEmail.Add(email);
                inspectorManager.ThisAddIn.EmailManager.Compose(listEmail);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
        #endregion

        #region UI controller - Ribbon - Unified Messaging - Unified Messaging group (Unified Messaging button)

        /// <summary>
        /// Get the inspector data associated with the ribbon in NS1000 ribbon.
        /// </summary>
        /// <param name="control">Ribbon control information</param>
        /// <returns>Inspector data associated with the ribbon control</returns>
        private Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab GetSelectedNS1000RibbonInspector(Microsoft.Office.Core.IRibbonControl control)
        {
            // Same lookup as GetSelectedCallControlRibbonInspector, but against
            // wrappedInspectorNS1000RibbonCollection. Returns null for a null control, an unknown
            // wrapper, or one without this tab.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != control)
            {
                Lorvolin.CA.OutlookIntegration2010.Inspector.WrappedInspector wrappedInspector = inspectorManager.GetWrappedInspector(control.Context as Microsoft.Office.Interop.Outlook.Inspector);
                if (wrappedInspector != null && wrappedInspectorNS1000RibbonCollection.ContainsKey(wrappedInspector))
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return wrappedInspectorNS1000RibbonCollection[wrappedInspector];
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }
        /// <summary>
        /// Returns the tab's label, or an empty string when the inspector is not registered.
        /// </summary>
        public string NS1000ButtonGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetLabel(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the tab's image, or null when no tab is found for the inspector.
        /// </summary>
        public stdole.IPictureDisp NS1000ButtonGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetImage(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// Returns false when the inspector has no tab in this map.
        /// </summary>
        public bool NS1000ButtonGetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetVisible(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Returns false when the inspector has no tab in this map.
        /// </summary>
        public bool NS1000ButtonGetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetEnabled(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Returns the tab's content, or an empty string for an unregistered inspector.
        /// </summary>
        public string NS1000ButtonGetContent(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.GetContent(control);
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// Forwards the click to the tab. Unlike OnAction for the call control tab, the ribbon is
        /// not invalidated afterwards.
        /// </summary>
        public void NS1000ButtonOnAction(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                InspectorRibbonTab.OnAction(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Group visibility comes from IsNS1000Visible rather than GetVisible, so it is decided per
        /// inspector rather than per control. Returns false when no tab is registered.
        /// </summary>
        public bool GetNS1000RibbonGroupVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab.InspectorNS1000RibbonTab InspectorRibbonTab = GetSelectedNS1000RibbonInspector(control);
            if (null != InspectorRibbonTab)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return InspectorRibbonTab.IsNS1000Visible();
            }
            else
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return false;
            }
        }
        #endregion

        #region UI controller - Ribbon - Unified Messaging - Unified Messaging group - NS1000 playback button
        /// <summary>
        /// Hands Tag to StartDefaultApplication and shows a modal error message when that returns
        /// false. A null control does nothing, but an empty Tag is still passed on.
        /// </summary>
        public void PlayBackWithPCRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != control)
            {
                bool ret = Lorvolin.CA.OutlookIntegrationCommon.Common.ProcessHelper.Instance.StartDefaultApplication(control.Tag);
                if (!ret)
                {
                    Lorvolin.CA.OutlookIntegrationCommon.AddIn.MessageBoxManager.Instance.ShowModalMessageBox(Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.ErrorMessage.Category,
                        Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageController.GetInstance.ErrorMessage.ErrorFailedToPlaySound);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Asks the UMA manager to play the message named by Tag over the phone, and ignores empty
        /// tags. explorerManager is not checked, so a missing manager shows up as an exception,
        /// caught and written to the debug log rather than the error log.
        /// </summary>
        public void PlayBackWithPhoneRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (control != null && !string.IsNullOrEmpty(control.Tag))
            {
                try
                {
                    explorerManager.ThisAddIn.Controller.UmaManager.CallUma(control.Tag);
                }
                catch (Exception e)
                {
                    DebugLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Builds the label for a playback entry by passing the file name part of Tag to
        /// GetVoiceMessageType. For example, a Tag of messages\vm01.wav is looked up as vm01.wav.
        /// If the lookup throws, the full Tag becomes the label; a null control or an empty Tag
        /// gives an empty label.
        /// </summary>
        public string GetPlaybackWithPhoneAndPCRibbonLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string strLabel = string.Empty;
            if (control != null && !string.IsNullOrEmpty(control.Tag))
            {
                string strName = System.IO.Path.GetFileName(control.Tag);
                try
                {
                    strLabel = inspectorManager.ThisAddIn.Controller.UmaManager.GetVoiceMessageType(strName);
                }
                catch (Exception e)
                {
                    ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), e.Message, e);
                    strLabel = control.Tag;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return strLabel;
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Supports three ribbon IDs: the explorer window, contact inspectors (call control XML)
        /// and read-mail inspectors (the NS1000 button XML). Each name must equal an embedded
        /// resource name, ignoring case, for GetCustomUI to return content.
        /// </summary>
        private void InitializeRibbonIdResourceCollection()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            ribbonIdResourceCollection.Add( "Microsoft.Outlook.Explorer",
                                            "Lorvolin.CA.OutlookIntegration2010.Ribbon.Explorer.xml" );
            ribbonIdResourceCollection.Add( "Microsoft.Outlook.Contact",
                                            "Lorvolin.CA.OutlookIntegration2010.Ribbon.InspectorCallControlButton.xml" );
            ribbonIdResourceCollection.Add( "Microsoft.Outlook.Mail.Read",
                                            "Lorvolin.CA.OutlookIntegration2010.Ribbon.InspectorNS1000Button.xml" );
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Scans this assembly's manifest resources and returns the full text of the first one
        /// whose name equals resourceName, ignoring case. Returns null when none matches. For
        /// example, Ribbon.Explorer.xml and ribbon.explorer.XML match the same resource.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The using block disposes the reader, and with it the resource stream, as
                    // soon as the text has been read or the method returns.
                    using (StreamReader resourceReader = new StreamReader(
                    asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Invalidate Office ribbon object
        /// </summary>
        private void Invalidate()
        {
            // Called after registering tabs and after inspector call control changes. It does
            // nothing before RibbonLoad; once it runs, Office drops cached values for every
            // control and calls the getters again.
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (null != ribbon)
            {
                ribbon.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }
        #endregion
    }
}
