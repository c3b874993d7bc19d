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
  /// Ribbon button that transfers the call currently tracked by the item to voice mail.
  /// </summary>
  public class TransferVMCallRibbonItem : CA.OutlookIntegration2010.InspectorRibbonItems.AbstractCallControlRibbonItem
  {
    #region public methods

    public TransferVMCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
      : base(ribbonTab, CallControlButtonType.TransferToVM)
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

      FeatureName = "Call.Control.TransferToVM";
      Caption = OILanguageController.GetInstance.Call.TransferToVM;
      Image = Resources.transferToVM_png32;

      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    public override void OnAction()
    {
      DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
      // Every exception is logged and swallowed, so a failed transfer to voice mail request never leaves the
      // click handler.
      try
      {
        // With no current call or an empty call id, the click does nothing.
        if (currentCallControlInfo != null
          && !string.IsNullOrEmpty(currentCallControlInfo.CallId))
        {
          WrappedInspector.Manager.ThisAddIn.Controller.CallManager.TransferToVM(currentCallControlInfo.CallId);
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
      Caption = OILanguageController.GetInstance.Call.TransferToVM;
      base.UpdateLanguage();
      DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
    }

    #endregion
  }
}
