/*
 * Ribbon button that redirects the call currently shown in an inspector. The constructor registers
 * it as the Redirect call-control button with its feature name, caption and image. OnAction passes
 * the current call ID to the add-in's CallManager, and UpdateLanguage refreshes the caption when
 * the UI language changes.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegration2010.Properties;

namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    /// <summary>
    /// caption="Redirect call to ex." image="Icon"
    /// action="redirects the call to the extension or phone number in the edit box"
    /// </summary>
    public class RedirectCallRibbonItem : InspectorRibbonItems.AbstractCallControlRibbonItem
    {
        /// <summary>
        /// The Redirect button type is passed to the base class, which ties this item to that
        /// call-control button.
        /// </summary>
        public RedirectCallRibbonItem(InspectorRibbonTab.AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, OutlookIntegrationDataContracts.CallControlButtonType.Redirect)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            this.FeatureName = "Call.Control.Redirect";
            this.Caption = OILanguageController.GetInstance.Call.RedirectCall;
            this.Image = global::Lorvolin.CA.OutlookIntegration2010.Properties.Resources.redirect_png32;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // Nothing happens when there is no current call or its CallId is empty, so
                // RedirectCall is only ever given a real ID.
                if ((null != this.currentCallControlInfo) && (!String.IsNullOrEmpty(this.currentCallControlInfo.CallId)))
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.CallManager.RedirectCall(this.currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException ex)
            {
                // A null anywhere in the inspector-to-CallManager chain is logged as a warning,
                // while any other failure is logged as an error; neither is shown to the user.
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The caption is set before the base update runs, so the base works with the new text.
            this.Caption = OILanguageController.GetInstance.Call.RedirectCall;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
    }
}
