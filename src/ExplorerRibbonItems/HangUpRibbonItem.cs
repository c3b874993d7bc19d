/*
 * Defines an Explorer ribbon button for ending a call. The constructor sets its feature name,
 * localized caption and icon. A click asks the add-in's call manager to hang up, and a language
 * change re-reads the caption before handing on to the base class.
 */
using System;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonsTab;

namespace Lorvolin.CA.OutlookIntegration2010.ExplorerRibbonItems
{
	public class HangUpRibbonItem : AbstractExplorerRibbonItem
	{
		public HangUpRibbonItem( AbstractExplorerRibbonTab ribbonTab ) : base( ribbonTab )
		{
			LoggerIF.DebugLog.Instance.Enter( System.Reflection.MethodBase.GetCurrentMethod() );

			FeatureName = "Call.HangUp";
			Caption = OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.HangUp;
			Image = global::Lorvolin.CA.OutlookIntegration2010.Properties.Resources.hangUp_png32;

			LoggerIF.DebugLog.Instance.Exit( System.Reflection.MethodBase.GetCurrentMethod() );
		}

		public override void OnAction( IRibbonControl control )
		{
			LoggerIF.DebugLog.Instance.Enter( System.Reflection.MethodBase.GetCurrentMethod() );

			// Any exception from the manager chain or the hang-up is only logged with its message,
			// so the click never throws into the ribbon.
			try {
				WrappedExplorer.Manager.ThisAddIn.Controller.CallManager.HangUpCall( String.Empty );
			} catch( Exception e ) {
				LoggerIF.ErrorLog.Instance.Error( System.Reflection.MethodBase.GetCurrentMethod(), e.Message );
			}
			LoggerIF.DebugLog.Instance.Exit( System.Reflection.MethodBase.GetCurrentMethod() );
		}

		protected override void UpdateLanguage()
		{
			LoggerIF.DebugLog.Instance.Enter( System.Reflection.MethodBase.GetCurrentMethod() );

			// Re-reads the caption from the current language so the button follows a language
			// switch, then lets the base class do its own update.
			Caption = OutlookIntegrationCommon.Language.OILanguageController.GetInstance.Call.HangUp;
			base.UpdateLanguage();
			LoggerIF.DebugLog.Instance.Exit( System.Reflection.MethodBase.GetCurrentMethod() );
		}

	}
}
