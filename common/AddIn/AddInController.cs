using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Call;
using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.Login;
namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    // SKELETON: to be implemented (issue 4)
    public class AddInController
    {
        public CallManager CallManager { get; private set; }
        public AccountManager AccountManager { get; private set; }
        public SettingsManager SettingsManager { get; private set; }
        public UmaManager UmaManager { get; private set; }
        public Control UIThreadAccessor { get; private set; }
        public AddInController(Lorvolin.CA.OutlookIntegration2010.ThisAddIn thisAddIn)
        {
            CallManager = new CallManager(); AccountManager = new AccountManager(); SettingsManager = new SettingsManager(); UmaManager = new UmaManager();
        }
        public void Initialize() { UIThreadAccessor = new Control(); UIThreadAccessor.CreateControl(); }
        public void Deinitialize() { }
    }
}
