using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2010.Tests
{
    /// <summary>
    /// The common library's rules: the licence and the display table.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Supported only when the licence lists the feature; enabled only when also logged in;
        /// AvailabilityUpdated on every update.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, false)]
        [InlineData(true, false, true, false)]
        [InlineData(true, true, true, true)]
        public void LicenceRule(bool licensed, bool loggedIn, bool supported, bool enabled)
        {
            int raised = 0;
            AvailabilityEventHandler handler = () => raised++;
            FeatureManager.AvailabilityUpdated += handler;
            try
            {
                FeatureManager.UpdateAvailability(licensed ? new[] { "Call.Outgoing" } : new[] { "Call.HangUp" }, loggedIn);
                Assert.Equal(1, raised);
                Assert.Equal(supported, FeatureManager.CheckSupported("Call.Outgoing"));
                Assert.Equal(enabled, FeatureManager.CheckEnabled("Call.Outgoing"));
            }
            finally
            {
                FeatureManager.AvailabilityUpdated -= handler;
                FeatureManager.UpdateAvailability(new string[0], false);
            }
        }

        /// <summary>
        /// The display table: an item shows for the message types listed for it in its window type
        /// only (listed, not listed, window type without the item).
        /// </summary>
        [Theory]
        [InlineData("Ribbon", "NS1000.ViewFax", "Fax", DisplayType.Normal)]
        [InlineData("Ribbon", "NS1000.ViewFax", "Voice", DisplayType.Hidden)]
        [InlineData("Contact", "NS1000.ViewFax", "Fax", DisplayType.Hidden)]
        public void DisplayTable(string windowType, string featureName, string messageType, DisplayType expected)
        {
            Assert.Equal(expected, OutlookWindowManager.Instance.CheckDisplay(windowType, featureName, messageType));
        }
    }
}
