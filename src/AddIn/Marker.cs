/*
 * Tags an Outlook explorer or inspector window with a hidden command bar whose name joins a fixed
 * prefix to a caller-given marker, and later tells whether a window carries that tag. One instance
 * tracks at most one bar at a time through the shared fields commandBar, markerText and id.
 * SetMarker deletes any bar it already holds before adding a new one, RemoveMarker deletes and
 * releases the bar and resets the fields, and HasMarker searches a window's bars for both the
 * stored name and the stored id.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using System.Reflection;
using Lorvolin.LoggerIF;
using System.Runtime.InteropServices;

namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    public class Marker
    {
        /// <summary>
        /// The bar currently held by this instance; IsMarked tests only whether it is non-null, so
        /// every other method keys off this field.
        /// </summary>
        private Office.CommandBar commandBar;
        private string markerText; // CommandBar標識子
        /// <summary>
        /// Prefix joined with markerText to form the bar name; for example, marker "A1" gives "CA
        /// MarkerText CommandBar:A1".
        /// </summary>
        private string name = "CA MarkerText CommandBar:"; //CommandBar標識文字
        /// <summary>
        /// Stays 0 whenever no bar is held, and is reset to 0 by RemoveMarker.
        /// </summary>
        private int id = 0; // CommandBarID

        /// <summary>
        /// マーカー設定メソッド
        /// Explorer版
        /// </summary>
        /// <param name="explorer">マーキング対象エクスプローラ</param>
        /// <param name="marker">ユニークマーカー</param>
        public void SetMarker(Outlook._Explorer explorer, string marker)
        {
            Logger logger = DebugLog.Instance;
            logger.Enter(MethodBase.GetCurrentMethod());
            // A null window or a null or empty marker leaves all fields as they were. A later
            // valid call removes the held bar first, so only the newest bar is tracked.
            if (explorer != null && false == string.IsNullOrEmpty(marker))
            {    
                RemoveMarker();
                markerText = marker;
                // The arguments are the name, a top position, MenuBar false and Temporary true, so
                // Office does not keep the bar after the application closes.
                commandBar = explorer.CommandBars.Add(name + markerText, Office.MsoBarPosition.msoBarTop, false, true);
                // The id is stored so that HasMarker can tell this bar apart from another bar with
                // the same name.
                id = commandBar.Id;
                // Hiding the bar keeps it purely a tag on the window and not a visible toolbar.
                commandBar.Visible = false;
            }
            logger.Exit(MethodBase.GetCurrentMethod());
        }
        
        /// <summary>
        /// マーカー設定メソッド
        /// Inspector版
        /// </summary>
        /// <param name="inspector">マーキング対象インスペクタ</param>
        /// <param name="marker">ユニークマーカー</param>
        public void SetMarker(Outlook._Inspector inspector, string marker)
        {
            Logger logger = DebugLog.Instance;
            logger.Enter(MethodBase.GetCurrentMethod());
            if (inspector != null && false == string.IsNullOrEmpty(marker))
            {    
                // Works the same way as the explorer overload, but on the inspector's bars.
                RemoveMarker();
                markerText = marker;
                commandBar = inspector.CommandBars.Add(name + markerText, Office.MsoBarPosition.msoBarTop, false, true);
                id = commandBar.Id;
                commandBar.Visible = false;
            }
            logger.Exit(MethodBase.GetCurrentMethod());
        }
        
        /// <summary>
        /// マーカー削除メソッド
        /// </summary>
        public void RemoveMarker()
        {
            Logger logger = DebugLog.Instance;
            logger.Enter(MethodBase.GetCurrentMethod());
            // Does nothing when no bar is held, so it can be called freely before SetMarker.
            if (true == this.IsMarked)
            {
                commandBar.Delete();
                // Releases this wrapper's reference to the COM bar after deleting it from the
                // window.
                Marshal.ReleaseComObject(commandBar);
                commandBar = null;
                // Clearing these values makes IsMarked false, so HasMarker returns false until
                // SetMarker runs again.
                markerText = "";
                id = 0;
            }
            logger.Exit(MethodBase.GetCurrentMethod());
        }
        
        /// <summary>
        /// マーキング判定メソッド
        /// Explorer版
        /// </summary>
        /// <param name="explorer">判定対象のエクスプローラ</param>
        /// <returns>判定結果</returns>
        public bool HasMarker(Outlook._Explorer explorer)
        {
            Logger logger = DebugLog.Instance;
            logger.Enter(MethodBase.GetCurrentMethod());
            // Returns false right away when no bar is held, without enumerating the window's bars.
            if (explorer != null && true == this.IsMarked)
            {
                try
                {
                    foreach (Office.CommandBar cmd in explorer.CommandBars)
                    {
                        // Both values must match, so a bar with the same name but a different id
                        // in another window does not count.
                        if (cmd.Name == name + markerText && cmd.Id == id)
                        {
                            logger.Exit(MethodBase.GetCurrentMethod());
                            return true;
                        }
                    }
                    logger.Exit(MethodBase.GetCurrentMethod());
                    return false;
                }
                catch (Exception)
                {
                    logger.Exit(MethodBase.GetCurrentMethod());
                    return false;
                }

            }
            logger.Exit(MethodBase.GetCurrentMethod());
            return false;

        }    
        
        /// <summary>
        /// マーキング判定メソッド
        /// Inspector版
        /// </summary>
        /// <param name="inspector">判定対象のインスペクタ</param>
        /// <returns>判定結果</returns>
        public bool HasMarker(Outlook._Inspector inspector)
        {
            Logger logger = DebugLog.Instance;
            logger.Enter(MethodBase.GetCurrentMethod());
            // Mirrors the explorer check, using the inspector's bars.
            if (inspector != null && true == this.IsMarked)
            {
                try
                {
                    foreach (Office.CommandBar cmd in inspector.CommandBars)
                    {
                        if (cmd.Name == name + markerText && cmd.Id == id)
                        {
                            logger.Exit(MethodBase.GetCurrentMethod());
                            return true;
                        }
                    }
                    logger.Exit(MethodBase.GetCurrentMethod());
                    return false;
                }
                catch (Exception)
                {
                    logger.Exit(MethodBase.GetCurrentMethod());
                    return false;
                }

            }
            logger.Exit(MethodBase.GetCurrentMethod());
            return false;

        }
        
        /// <summary>
        /// マーキング判定プロパティ 
        /// </summary>
        private bool IsMarked { get { return (null != commandBar) ? true : false; } }
    }
}
