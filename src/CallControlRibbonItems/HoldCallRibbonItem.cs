using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2010.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using System;
using System.Reflection;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
  /// <summary>
  /// Ribbon button that puts the call currently tracked by the item on hold.
  /// </summary>
  public class HoldCallRibbonItem : CA.OutlookIntegration2010.InspectorRibbonItems.AbstractCallControlRibbonItem
  {
    #region public methods

    public HoldCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
      : base(ribbonTab, CallControlButtonType.Hold)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

      FeatureName = "Call.Control.Hold";
      Caption = OILanguageController.GetInstance.Call.HoldCall;
      Image = Resources.onhold_png32;

      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override void OnAction()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      // Every exception is logged and swallowed, so a failed hold request never leaves the
      // click handler.
      try
      {
        // With no current call or an empty call id, the click does nothing.
        if (currentCallControlInfo != null
          && !string.IsNullOrEmpty(currentCallControlInfo.CallId))
        {
          WrappedInspector.Manager.ThisAddIn.Controller.CallManager.HoldCall(currentCallControlInfo.CallId);
        }
      }
      catch (NullReferenceException excep)
      {
        ErrorLog.Instance.Warning(MethodBase.GetCurrentMethod(), excep.Message, excep);
      }
      catch (Exception excep)
      {
        ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), excep.Message, excep);
      }
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    #endregion

    #region protected methods

    protected override void UpdateLanguage()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      Caption = OILanguageController.GetInstance.Call.HoldCall;
      base.UpdateLanguage();
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    #endregion
  }
}
