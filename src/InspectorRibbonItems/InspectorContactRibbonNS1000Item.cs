/*
 * Contact ribbon item that is enabled only when the inspector's current item is a mail item with a
 * non-empty Caller-ID message header, read through ExtendedMapiHelper.
 */
using System.Reflection;
using Lorvolin.CA.OutlookIntegration2010.Helper;
using Lorvolin.CA.OutlookIntegration2010.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationDataContracts;
using Lorvolin.LoggerIF;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookIntegration2010.InspectorRibbonItems
{
    public class InspectorContactRibbonNS1000Item : InspectorContactRibbonItem
    {
        #region ctor & Initialize

        public InspectorContactRibbonNS1000Item(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        #endregion

        #region Update UI

        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                // Any item that is not a MailItem gives null here, which disables the button.
                MailItem mailitem = WrappedInspector.Inspector.CurrentItem as MailItem;
                if ((null != mailitem) && !string.IsNullOrEmpty(ExtendedMapiHelper.Instance.ReadMessageHeader(mailitem, "Caller-ID")))
                {
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return true;
                }
            }
            catch
            { }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return false;
        }

        #endregion
    }
}
