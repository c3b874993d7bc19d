/*
 * A ribbon combo box for outgoing calls: text entered in it is trimmed, cut to 32 characters,
 * dialed through the call manager and recorded by the settings manager. The drop-down lists the
 * dialed-number history, which is rebuilt from the settings manager at initialization, when the
 * history-updated event fires and when login status changes; any other login status empties it.
 * After each dial the entered number stays as the box text until a five-second timer clears it.
 * Event subscriptions are added in ConnectEvents and removed in DisconnectEvents, and Dispose
 * closes the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;
using System.Timers;
using System.Reflection;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
  /// <summary>
  /// ribbon button for dialer
  /// </summary>
  public class DialRibbonItem : AbstractExplorerRibbonItem, IDisposable
  {
    /// <summary>
    /// dialed numbers
    /// </summary>
    List<string> comboBoxItems = new List<string>();

    /// <summary>
    /// Interval is 5000 ms; it is restarted on each dial and its Elapsed handler blanks the box
    /// text. Elapsed is raised on a thread-pool thread.
    /// </summary>
    System.Timers.Timer timerDialClear = new System.Timers.Timer(5000);

    /// <summary>
    /// dial number
    /// </summary>
    string dialedNumber = string.Empty;

    /// <summary>
    /// dialed history
    /// </summary>
    List<string> dialHistoryList = new List<string>();

    public DialRibbonItem(AbstractExplorerRibbonTab ribbonTab)
      : base(ribbonTab)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      // Sets the FeatureName property inherited from the base ribbon item.
      FeatureName = "Call.Outgoing";
      Caption = OILanguageController.GetInstance.Call.Dial;
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override void Initialize()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        base.Initialize();
        // ToList copies the returned sequence so that the in-place Reverse in UpdateDialedHistory
        // changes only this copy.
        dialHistoryList = WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetDialedNumbers().ToList();
        UpdateDialedHistory();
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override void OnChange(string text)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // Null, empty and whitespace-only text all end up empty, so no call is made for them.
        string trimmedText = string.IsNullOrEmpty(text) ? string.Empty : text.Trim();
        if (!string.IsNullOrEmpty(trimmedText))
        {
          // Stopping before the later Start restarts the five-second countdown, so dialing again
          // within 5 s keeps the new number shown for a full 5 s.
          timerDialClear.Stop();

          dialedNumber = trimmedText;

          if (dialedNumber.Length > 32)
          {
            // Keeps the first 32 characters, then trims again in case the cut leaves trailing
            // spaces; for example a 40-character entry whose 32nd character is a space ends up
            // with 31 characters.
            dialedNumber = dialedNumber.Substring(0, 32).Trim();
          }

          WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.MakeCall(dialedNumber);
          // The number is stored after the call is placed; if MakeCall throws, the catch skips
          // both this update and the timer start.
          WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.UpdateDialedNumber(dialedNumber);

          timerDialClear.Start();
        }
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override int GetItemCount()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
      return comboBoxItems.Count();
    }

    public override string GetItemLabel(int index)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      // An index at or past the item count gives an empty label rather than an exception.
      if (index < comboBoxItems.Count)
      {
        DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        return comboBoxItems[index];
      }

      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
      return string.Empty;
    }

    public override string GetText()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
      return dialedNumber;
    }

    protected override void ConnectEvents()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        base.ConnectEvents();
        // DialedNumbersUpdated is reached through the SettingsManager type, not through an
        // instance.
        SettingsManager.DialedNumbersUpdated += new SettingsManager.UpdateDialedNumbersEventHandler(SettingsManagerDialedNumbersUpdated);
        WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged += new LoginStatusChangeEventHandler(AccountManagerLoginStatusChanged);
        timerDialClear.Elapsed += new ElapsedEventHandler(timerDialClear_Elapsed);
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    protected override void DisconnectEvents()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        base.DisconnectEvents();
        // Removing with a new delegate instance works because delegates with the same target and
        // method compare equal.
        SettingsManager.DialedNumbersUpdated -= new SettingsManager.UpdateDialedNumbersEventHandler(SettingsManagerDialedNumbersUpdated);
        WrappedExplorer.Manager.ThisAddIn.Controller.AccountManager.LoginStatusChanged -= new LoginStatusChangeEventHandler(AccountManagerLoginStatusChanged);
        timerDialClear.Elapsed -= new ElapsedEventHandler(timerDialClear_Elapsed);
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    protected override void UpdateLanguage()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      Caption = OILanguageController.GetInstance.Call.Dial;
      base.UpdateLanguage();
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    private void AccountManagerLoginStatusChanged(string loginStatus)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // Only the exact string "Log In" reloads the history; every other status clears it.
        if (loginStatus == "Log In")
        {
          dialHistoryList = WrappedExplorer.Manager.ThisAddIn.Controller.SettingsManager.GetDialedNumbers().ToList();
          UpdateDialedHistory();
        }
        else
        {
          dialHistoryList.Clear();
          UpdateDialedHistory();
        }
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    private void UpdateDialedHistory()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // When called off the UI thread, the rebuild is queued onto it with BeginInvoke and this
        // call returns at once, so the list is not yet updated when it returns.
        if (WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
        {
          WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
            new MethodInvoker(() =>
            {
              UpdateDialedHistory();
            }));

          DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
          return;
        }

        if (null != comboBoxItems
          && null != dialHistoryList)
        {
          comboBoxItems.Clear();

          // Reverse works in place on dialHistoryList, so the drop-down shows the entries in the
          // opposite order to the one the settings manager supplied.
          dialHistoryList.Reverse();

          foreach (string dialHistory in dialHistoryList)
          {
            if (!string.IsNullOrEmpty(dialHistory))
            {
              comboBoxItems.Add(dialHistory);
            }
          }
        }

        // Tells the ribbon to query the item count, labels and text again.
        Invalidate();
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    private void SettingsManagerDialedNumbersUpdated(List<string> dialedNumbers)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // ToList copies the event's list so the later in-place Reverse does not change the
        // sender's list.
        dialHistoryList = dialedNumbers.ToList();
        UpdateDialedHistory();
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    private void timerDialClear_Elapsed(object sender, ElapsedEventArgs e)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // Stop ensures the clear runs once per dial rather than every five seconds.
        timerDialClear.Stop();

        // Only the box text is cleared; the history in the drop-down stays.
        dialedNumber = string.Empty;

        Invalidate();
      }
      catch (Exception ex)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// Only the timer is released here; event subscriptions are removed separately by
    /// DisconnectEvents.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        timerDialClear.Close();
      }
    }

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      // No finalizer work is left after an explicit dispose, so finalization is suppressed.
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
