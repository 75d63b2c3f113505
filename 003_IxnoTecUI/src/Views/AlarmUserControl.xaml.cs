namespace IxnoTec.UI.Views
{
    /// <summary>
    /// Lists the ReceiveAlarmLog lines the service sends about the EAS gate and alarm events.
    /// </summary>
    public partial class AlarmUserControl : LogUserControl
    {
        public AlarmUserControl()
        {
            InitializeComponent();
            Listen("ReceiveAlarmLog", logList);
        }
    }
}
