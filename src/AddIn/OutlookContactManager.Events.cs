namespace Lorvolin.CA.OutlookIntegration2010.AddIn
{
    // SKELETON: to be implemented (issue 6)
    public partial class OutlookContactManager
    {
        public override void Initialize() { }
        private void ConnectEvents() { }
        private void DisconnectEvents() { }
    }
}
