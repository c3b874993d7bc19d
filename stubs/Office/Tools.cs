// STAND-IN, not the real assembly: a small plain replacement for the VSTO runtime
// (Microsoft.Office.Tools and Microsoft.Office.Tools.Outlook): custom task panes and the add-in base
// class with the entry points Office/VSTO uses to load an add-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.StandIn;

namespace Microsoft.Office.Tools
{
    public interface CustomTaskPane : IDisposable
    {
        UserControl Control { get; }
        bool Visible { get; set; }
        MsoCTPDockPosition DockPosition { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        event EventHandler VisibleChanged;
        event EventHandler DockPositionChanged;
    }

    public interface CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        CustomTaskPane Add(UserControl control, string title, object window);
        bool Remove(CustomTaskPane customTaskPane);
    }

    /// <summary>
    /// A task pane shown as a plain Form holding its Control. The form is created the first time the
    /// pane becomes visible (so no window exists unless shown). The user closing the form hides the
    /// pane (Visible = false) instead of disposing it; the user moving or resizing the form updates
    /// Width/Height and raises DockPositionChanged ("the pane was moved"). Use it on the UI thread.
    /// </summary>
    public class CustomTaskPaneClass : CustomTaskPane
    {
        private Form form;
        private bool visible;
        private bool disposed;
        private bool adjusting;
        private MsoCTPDockPosition dockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
        private int width;
        private int height;
        private Rectangle lastBounds;

        public CustomTaskPaneClass(UserControl control, string title)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            Control = control;
            Title = title ?? string.Empty;
            width = Math.Max(control.Width, 250);
            height = Math.Max(control.Height, 400);
        }

        public UserControl Control { get; private set; }
        public string Title { get; private set; }

        /// <summary>Host helper: the form showing the pane, or null while it was never shown.</summary>
        public Form Form
        {
            get { return form; }
        }

        public event EventHandler VisibleChanged;
        public event EventHandler DockPositionChanged;

        public bool Visible
        {
            get { return visible && !disposed; }
            set
            {
                ThrowIfDisposed();
                if (value == visible)
                {
                    return;
                }
                visible = value;
                if (value)
                {
                    EnsureForm();
                    adjusting = true;
                    try
                    {
                        form.Show();
                    }
                    finally
                    {
                        adjusting = false;
                    }
                    lastBounds = form.Bounds;
                }
                else if (form != null)
                {
                    form.Hide();
                }
                EventSink.Raise(VisibleChanged, "CustomTaskPane.VisibleChanged", h => h(this, EventArgs.Empty));
            }
        }

        public MsoCTPDockPosition DockPosition
        {
            get { return dockPosition; }
            set
            {
                ThrowIfDisposed();
                if (value == dockPosition)
                {
                    return;
                }
                dockPosition = value;
                RaiseDockPositionChanged();
            }
        }

        public int Width
        {
            get { return width; }
            set
            {
                ThrowIfDisposed();
                width = value;
                ApplySize();
            }
        }

        public int Height
        {
            get { return height; }
            set
            {
                ThrowIfDisposed();
                height = value;
                ApplySize();
            }
        }

        /// <summary>Closes and releases the form (the Control itself is left to its owner).</summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            visible = false;
            if (form != null)
            {
                Form closing = form;
                form = null;
                closing.FormClosing -= OnFormClosing;
                closing.LocationChanged -= OnFormMovedOrResized;
                closing.SizeChanged -= OnFormMovedOrResized;
                closing.Controls.Remove(Control);
                closing.Close();
                closing.Dispose();
            }
        }

        private void EnsureForm()
        {
            if (form != null)
            {
                return;
            }
            form = new Form();
            form.Text = Title;
            form.ShowInTaskbar = false;
            form.Size = new Size(width, height);
            Control.Dock = DockStyle.Fill;
            form.Controls.Add(Control);
            form.FormClosing += OnFormClosing;
            form.LocationChanged += OnFormMovedOrResized;
            form.SizeChanged += OnFormMovedOrResized;
            form.Disposed += (sender, e) =>
            {
                if (form == sender)
                {
                    form = null;
                }
            };
        }

        private void ApplySize()
        {
            if (form == null)
            {
                return;
            }
            adjusting = true;
            try
            {
                form.Size = new Size(width, height);
            }
            finally
            {
                adjusting = false;
            }
            lastBounds = form.Bounds;
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && !disposed)
            {
                e.Cancel = true;
                Visible = false;
            }
        }

        private void OnFormMovedOrResized(object sender, EventArgs e)
        {
            if (adjusting || disposed || form == null || !form.Visible)
            {
                return;
            }
            Rectangle bounds = form.Bounds;
            if (bounds == lastBounds)
            {
                return;
            }
            lastBounds = bounds;
            width = bounds.Width;
            height = bounds.Height;
            RaiseDockPositionChanged();
        }

        private void RaiseDockPositionChanged()
        {
            EventSink.Raise(DockPositionChanged, "CustomTaskPane.DockPositionChanged", h => h(this, EventArgs.Empty));
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("CustomTaskPane");
            }
        }
    }

    /// <summary>The task panes of an add-in.</summary>
    public class CustomTaskPaneCollectionClass : CustomTaskPaneCollection
    {
        private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            CustomTaskPaneClass pane = new CustomTaskPaneClass(control, title);
            panes.Add(pane);
            return pane;
        }

        /// <summary>Removes the pane and disposes it.</summary>
        public bool Remove(CustomTaskPane customTaskPane)
        {
            if (customTaskPane == null || !panes.Remove(customTaskPane))
            {
                return false;
            }
            customTaskPane.Dispose();
            return true;
        }

        public IEnumerator<CustomTaskPane> GetEnumerator()
        {
            return ((IEnumerable<CustomTaskPane>)panes.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Disposes every pane and empties the collection.</summary>
        public void Dispose()
        {
            CustomTaskPane[] all = panes.ToArray();
            panes.Clear();
            foreach (CustomTaskPane pane in all)
            {
                pane.Dispose();
            }
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    /// <summary>
    /// Base of an Outlook add-in (ThisAddIn). Office/VSTO loads an add-in by calling LoadAddIn with the
    /// application (which also asks for the ribbon object), then RaiseStartup; when Outlook quits it
    /// calls RaiseShutdown. A host program plays that part by calling these methods in that order.
    /// </summary>
    public abstract class OutlookAddInBase
    {
        /// <summary>The Outlook application the add-in runs in (set by LoadAddIn).</summary>
        public global::Microsoft.Office.Interop.Outlook.Application Application;

        /// <summary>The add-in's task panes (created by LoadAddIn).</summary>
        public CustomTaskPaneCollection CustomTaskPanes { get; private set; }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>Override to give Office the ribbon object; the default gives none.</summary>
        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>
        /// What VSTO does when Office loads the add-in: sets Application, creates CustomTaskPanes and
        /// returns the add-in's ribbon object (may be null).
        /// </summary>
        public IRibbonExtensibility LoadAddIn(global::Microsoft.Office.Interop.Outlook.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }
            Application = application;
            CustomTaskPanes = new CustomTaskPaneCollectionClass();
            return CreateRibbonExtensibilityObject();
        }

        /// <summary>What VSTO does once the add-in is loaded: raises Startup (a handler's exception reaches the caller).</summary>
        public void RaiseStartup()
        {
            EventHandler handler = Startup;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>What VSTO does when Outlook quits: raises Shutdown, then disposes CustomTaskPanes.</summary>
        public void RaiseShutdown()
        {
            try
            {
                EventHandler handler = Shutdown;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            finally
            {
                if (CustomTaskPanes != null)
                {
                    CustomTaskPanes.Dispose();
                }
            }
        }
    }
}
