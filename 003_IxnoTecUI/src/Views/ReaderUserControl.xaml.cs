namespace IxnoTec.UI.Views
{
    /// <summary>
    /// Lists the ReceiveReaderLog lines the service sends about the RFID readers.
    /// </summary>
    public partial class ReaderUserControl : LogUserControl
    {
        public ReaderUserControl()
        {
            InitializeComponent();
            Listen("ReceiveReaderLog", logList);
        }
    }
}
