/*
 * Ribbon button that asks the call manager to write a memo for the current call. The constructor
 * sets its feature name, localized caption and icon, and the language update refreshes the caption
 * before running the base class update.
 */
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using System;
using System.Reflection;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
  public class MemoRibbonItem : CA.OutlookIntegration2010.InspectorRibbonItems.AbstractCallControlRibbonItem
  {
    #region pblic methods
    public MemoRibbonItem(AbstractInspectorRibbonTab ribbonTab)
      : base(ribbonTab, CallControlButtonType.WRITE_MEMO)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

      FeatureName = "Call.Control.Memo";
      Caption = OILanguageController.GetInstance.Call.WriteMemo;
      Image = Resources.writeMemo_png32;

      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override void OnAction()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      try
      {
        // Acts only when call control info is present and its CallId is non-empty; otherwise the
        // click does nothing.
        if (currentCallControlInfo != null
          && !string.IsNullOrEmpty(currentCallControlInfo.CallId))
        {
          WrappedInspector.Manager.ThisAddIn.Controller.CallManager.WriteMemo(currentCallControlInfo.CallId);
        }
      }
      catch (NullReferenceException excep)
      {
        // A null reference anywhere along the manager chain is logged as a warning and any other
        // exception as an error; neither reaches the ribbon.
        ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), excep.Message, excep);
      }
      catch (Exception excep)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), excep.Message, excep);
      }
      // Reached whether or not an exception was caught, so every Enter has a matching Exit.
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }
    #endregion
    #region protected methods
    protected override void UpdateLanguage()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

      // Re-reads the caption so the button follows a language change.
      Caption = OILanguageController.GetInstance.Call.WriteMemo;
      base.UpdateLanguage();

      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }
    #endregion
  }
}
