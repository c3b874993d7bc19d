/*
 * Ribbon button that asks the add-in controller's CallManager to run ParkRetrieve when clicked.
 * The base class decides whether it is shown and enabled by passing the feature name set here to
 * FeatureManager. The caption comes from the language controller and is reloaded whenever the
 * language changes.
 */
using System;
using System.Reflection;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2010.Properties;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
    /// <summary>
    /// This class represents the Park Retrieve Ribbon Item which is placed on the Explorer's Ribbon
    /// </summary>
    public class ParkRetrieveRibbonItem : AbstractExplorerRibbonItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParkRetrieveRibbonItem(AbstractExplorerRibbonTab ribbonTab) : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The base UpdateAvailability passes this key to FeatureManager.CheckSupported and
            // CheckEnabled, so it has to be set before Initialize runs.
            FeatureName = "Call.ParkRetrieve";
            Caption = OILanguageController.GetInstance.Call.ParkPickup;
            Image = Resources.parkRetrieve_png32;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Park Retrieve ribbong item selected
        /// </summary>
        public override void OnAction(IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Exceptions are logged and swallowed so a failing call does not escape from the
                // ribbon's click callback.
                WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.ParkRetrieve();
            }
            catch (Exception e)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), e.Message);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update language
        /// </summary>
        protected override void UpdateLanguage()
        {
            // The caption is reassigned before base.UpdateLanguage invalidates the ribbon, so the
            // GetLabel call that follows returns text in the new language.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Update user data
            Caption = OILanguageController.GetInstance.Call.ParkPickup;

            // Update ribbon
            base.UpdateLanguage();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
