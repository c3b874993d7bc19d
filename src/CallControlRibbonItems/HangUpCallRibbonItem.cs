/*
 * Ribbon button that ends the current call. The constructor sets the feature name, the localized
 * caption and the icon, and a click forwards the current call's id to the add-in's call manager.
 * The call info it reads comes from the base class. A language change refreshes the caption before
 * the base refresh runs.
 */
namespace Lorvolin.CA.OutlookIntegration2010.CallControlRibbonItems
{
    using System;
    using Lorvolin.CA.OutlookIntegration2010.Inspector;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems;
    using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
    using Lorvolin.CA.OutlookIntegrationDataContracts;
    using Lorvolin.LoggerIF;
    using Lorvolin.CA.OutlookIntegrationCommon.Language;
    public class HangUpCallRibbonItem : AbstractCallControlRibbonItem
    {
        #region constructor
        public HangUpCallRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab, CallControlButtonType.HangUp)
        {
            // Feature name, caption and image are set once here; later only the caption is
            // refreshed, by UpdateLanguage.
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            this.FeatureName = "Call.Control.HangUp";
            this.Caption = OILanguageController.GetInstance.Call.HangUp;
            this.Image = Properties.Resources.hangUp_png32;
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion constructor

        #region override
        /// <summary>
        /// This method executed when btn hungup clicked
        /// </summary>
        public override void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            try
            {
                // With no call info, or a null or empty CallId, nothing is sent, so a click with
                // no active call does nothing.
                if ((null != this.currentCallControlInfo) && (!String.IsNullOrEmpty(this.currentCallControlInfo.CallId)))
                {
                    // The call manager is reached through the inspector, manager, add-in and
                    // controller chain; a null link there raises a NullReferenceException, which
                    // is caught below.
                    this.WrappedInspector.Manager.ThisAddIn.Controller.CallManager.HangUpCall(this.currentCallControlInfo.CallId);
                }
            }
            catch (NullReferenceException nre)
            {
                // Null references are logged as warnings and every other exception as an error, so
                // no exception leaves the click handler.
                ErrorLog.Instance.Warning(System.Reflection.MethodBase.GetCurrentMethod(), nre.Message, nre);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// update label based on region data
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            // The caption is read again from the language controller so it follows the current
            // language; the base refresh then runs.
            this.Caption = OILanguageController.GetInstance.Call.HangUp;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        
        #endregion override
    }
}
