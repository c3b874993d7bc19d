// STAND-IN, not the real assembly: a small plain replacement for office.dll (Microsoft.Office.Core),
// holding only the ribbon callback contract and the command bar members the add-in uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition
    {
        msoBarLeft = 0,
        msoBarTop = 1,
        msoBarRight = 2,
        msoBarBottom = 3,
        msoBarFloating = 4,
        msoBarPopup = 5,
        msoBarMenuBar = 6
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4
    }

    // ---------------------------------------------------------------- ribbon contract

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>
    /// Host side of the ribbon: Invalidate only marks the ribbon for re-reading (Office re-reads the
    /// callbacks later and never calls back from inside Invalidate). The host clears the flag after
    /// it has re-read.
    /// </summary>
    public class RibbonUIClass : IRibbonUI
    {
        private readonly List<string> invalidatedControls = new List<string>();

        /// <summary>True once Invalidate or InvalidateControl was called; the host resets it.</summary>
        public bool Invalidated { get; set; }

        /// <summary>Number of Invalidate() calls so far.</summary>
        public int InvalidateCount { get; private set; }

        /// <summary>Number of InvalidateControl() calls so far.</summary>
        public int InvalidateControlCount { get; private set; }

        /// <summary>ControlIDs passed to InvalidateControl, in call order.</summary>
        public IList<string> InvalidatedControls
        {
            get { return invalidatedControls.AsReadOnly(); }
        }

        public void Invalidate()
        {
            InvalidateCount++;
            Invalidated = true;
        }

        public void InvalidateControl(string ControlID)
        {
            InvalidateControlCount++;
            invalidatedControls.Add(ControlID);
            Invalidated = true;
        }
    }

    /// <summary>The control Office passes to a ribbon callback.</summary>
    public class RibbonControlClass : IRibbonControl
    {
        public RibbonControlClass(string id, string tag, object context)
        {
            Id = id;
            Tag = tag;
            Context = context;
        }

        public string Id { get; private set; }
        public object Context { get; private set; }
        public string Tag { get; private set; }
    }

    // ---------------------------------------------------------------- command bars

    public interface CommandBars : IEnumerable
    {
        CommandBar Add(object Name, object Position, object MenuBar, object Temporary);
    }

    public interface CommandBar
    {
        int Id { get; }
        string Name { get; }
        bool Visible { get; set; }
        void Delete();
    }

    /// <summary>The command bars of one explorer or inspector window.</summary>
    public class CommandBarsClass : CommandBars
    {
        private static int lastId;
        private readonly List<CommandBarClass> bars = new List<CommandBarClass>();
        private readonly object sync = new object();

        public int Count
        {
            get { lock (sync) { return bars.Count; } }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            MsoBarPosition position = MsoBarPosition.msoBarTop;
            if (Position is MsoBarPosition)
            {
                position = (MsoBarPosition)Position;
            }
            else if (Position is int)
            {
                position = (MsoBarPosition)(int)Position;
            }
            int id = System.Threading.Interlocked.Increment(ref lastId);
            CommandBarClass bar = new CommandBarClass(this, id, Name == null ? string.Empty : Name.ToString(), position);
            lock (sync)
            {
                bars.Add(bar);
            }
            return bar;
        }

        public IEnumerator GetEnumerator()
        {
            lock (sync)
            {
                return bars.ToArray().GetEnumerator();
            }
        }

        internal void Remove(CommandBarClass bar)
        {
            lock (sync)
            {
                bars.Remove(bar);
            }
        }
    }

    public class CommandBarClass : CommandBar
    {
        private readonly CommandBarsClass owner;

        internal CommandBarClass(CommandBarsClass owner, int id, string name, MsoBarPosition position)
        {
            this.owner = owner;
            Id = id;
            Name = name;
            Position = position;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
        public MsoBarPosition Position { get; private set; }
        public bool Visible { get; set; }

        /// <summary>True once Delete() removed the bar from its window.</summary>
        public bool Deleted { get; private set; }

        public void Delete()
        {
            if (!Deleted)
            {
                Deleted = true;
                owner.Remove(this);
            }
        }
    }
}
