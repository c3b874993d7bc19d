// STAND-IN, not the real assembly: a small plain replacement for office.dll (Microsoft.Office.Core),
// holding only the ribbon callback contract and the command bar members the add-in uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition
    {
        msoBarTop = 1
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
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    /// <summary>
    /// Host side of the ribbon: Invalidate does nothing here (Office re-reads the callbacks later and
    /// never calls back from inside Invalidate; the host re-reads them on each action).
    /// </summary>
    public class RibbonUIClass : IRibbonUI
    {
        public void Invalidate()
        {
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

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            int id = System.Threading.Interlocked.Increment(ref lastId);
            CommandBarClass bar = new CommandBarClass(this, id, Name == null ? string.Empty : Name.ToString());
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

        internal CommandBarClass(CommandBarsClass owner, int id, string name)
        {
            this.owner = owner;
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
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
