namespace Lorvolin.CA.OutlookIntegration2010.Explorer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Microsoft.Office.Interop.Outlook;
    using Lorvolin.CA.OutlookIntegration2010.AddIn;
    using Lorvolin.LoggerIF;

    /// <summary>
    /// Tracks every wrapped Outlook explorer window by its Id and unhooks each one as it closes.
    /// </summary>
    public class ExplorerManager
    {
        private ThisAddIn thisAddIn;

        /// <summary>
        /// Gets the ThisAddIn.
        /// </summary>
        /// <value>
        /// The ThisAddIn.
        /// </value>
        public ThisAddIn ThisAddIn
        {
            get { return this.thisAddIn; }
        }

        /// <summary>
        /// The collection of wrapped explorers({id, wrappedExplorer}).
        /// </summary>
        private Dictionary<System.Guid, WrappedExplorer> wrappedExplorers = new Dictionary<System.Guid, WrappedExplorer>();

        /// <summary>
        /// The marker to mark any new explorer to be active.
        /// </summary>
        /// <see cref="Lorvolin.CA.OutlookIntegration2010.AddIn.Marker"/>
        private Marker activeMarker = new Marker();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExplorerManager"/> class.
        /// </summary>
        /// <param name="thisAddIn">The add in.</param>
        public ExplorerManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.thisAddIn = thisAddIn;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Initialize the Explorer manager.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitialize the Explorer manager.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Each explorer is deinitialized before the dictionary is cleared so none keeps
            // running after the manager lets go of it.
            foreach (KeyValuePair<System.Guid, WrappedExplorer> wrappedExplorerItem in this.wrappedExplorers)
            {
                wrappedExplorerItem.Value.Deinitialize();
            }

            this.wrappedExplorers.Clear();
            // After this the ThisAddIn property returns null, so the manager must not be used
            // again.
            this.thisAddIn = null;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Add the wrapped explorer in the manager.
        /// And then chcek if the wrapped explorer has been marked with "Active".
        /// </summary>
        /// <param name="wrappedExplorer">The WrappedExplorer instance.</param>
        public void Add(WrappedExplorer wrappedExplorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != wrappedExplorer)
            {
                // Dictionary.Add throws if an explorer with the same Id was already added.
                this.wrappedExplorers.Add(wrappedExplorer.Id, wrappedExplorer);
                wrappedExplorer.Manager = this;

                wrappedExplorer.Closed += this.OnWrappedExplorerClosed;

                // An explorer marked "Active" through SetActiveMarker is initialized here, and the
                // marker is removed so the next explorer added is not treated the same way.
                if (this.activeMarker.HasMarker(wrappedExplorer.Explorer))
                {
                    wrappedExplorer.Initialize();
                    this.activeMarker.RemoveMarker();
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// When a new explorer was detected by the outlook,
        /// generate a new WrappedExplorer object to wrap it,
        /// and add it to hash table for future uses.
        /// </summary>
        /// <param name="explorer">Outlook explorer object.</param>
        public void OnNewExplorer(Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Explorers reported by Outlook after startup are never the main explorer.
            WrappedExplorer wrappedExplorer = new WrappedExplorer(explorer);
            wrappedExplorer.IsMainExplorer = false;

            this.Add(wrappedExplorer);

            // Initialized after Add so the wrapper already has its Manager set when it starts.
            wrappedExplorer.Initialize();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Set an active marker to a certain Explorer.
        /// </summary>
        /// <param name="explorer">A certain Outlook Explorer.</param>
        public void SetActiveMarker(Microsoft.Office.Interop.Outlook._Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.activeMarker.SetMarker(explorer, "Active");
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Gets the wrapped explorer in the manager.
        /// </summary>
        /// <param name="explorer">A certain Outlook explorer.</param>
        /// <returns>The WrappedExplorer instance if found, otherwise the null.</returns>
        public WrappedExplorer GetWrappedExplorer(Microsoft.Office.Interop.Outlook._Explorer explorer)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            foreach (KeyValuePair<System.Guid, WrappedExplorer> wrappedExplorerItem in this.wrappedExplorers)
            {
                // Compares with object.Equals, so a match needs the same explorer object that was
                // wrapped, not merely the same window.
                if (object.Equals(wrappedExplorerItem.Value.Explorer, explorer))
                {
                    return wrappedExplorerItem.Value;
                }
            }

            // On a match the method returns from inside the loop, so this exit log is written only
            // when nothing was found.
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }

        private void OnWrappedExplorerClosed(System.Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (this.wrappedExplorers.ContainsKey(id))
            {
                // The wrapper's manager link is reset before removal so it no longer refers back
                // to this manager.
                this.wrappedExplorers[id].ResetManager();
                this.Remove(id);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        private void Remove(System.Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The Closed handler is detached before the entry is dropped so the manager stops
            // holding a subscription on a closed window.
            this.wrappedExplorers[id].Closed -= this.OnWrappedExplorerClosed;
            this.wrappedExplorers.Remove(id);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
