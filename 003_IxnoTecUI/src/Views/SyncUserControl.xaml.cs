namespace IxnoTec.UI.Views
{
    /// <summary>
    /// Lists the ReceiveSyncLog lines the service sends about the cloud sync.
    /// </summary>
    public partial class SyncUserControl : LogUserControl
    {
        public SyncUserControl()
        {
            InitializeComponent();
            Listen("ReceiveSyncLog", logList);
        }
    }
}
