using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using Microsoft.Extensions.DependencyInjection;

namespace IxnoTec.UI.Views
{
    /// <summary>
    /// Shows the service's health as ApiService.CheckStatus measures it from this machine.
    /// </summary>
    public partial class InfoUserControl : UserControl
    {
        private const string CheckingText = "Checking...";

        private readonly ApiService _apiService;
        private readonly LogService _logService;

        public InfoUserControl()
        {
            InitializeComponent();
            _apiService = App.Services.GetRequiredService<ApiService>();
            _logService = App.Services.GetRequiredService<LogService>();
        }

        /// <summary>
        /// Returns at once and fills the fields when the check ends. The probes block for up to two
        /// seconds each, so they run off the UI thread.
        /// </summary>
        public async void CheckStatus()
        {
            ShowChecking();
            try
            {
                ServerInformation information = await Task.Run(() => _apiService.CheckStatus());
                ShowInformation(information);
            }
            catch (Exception ex)
            {
                _logService.LogUIError("CheckStatus", ex);
                ShowInformation(new ServerInformation { Success = false, Message = ex.Message });
            }
        }

        private void ShowChecking()
        {
            serviceStatusText.Text = CheckingText;
            cloudStatusText.Text = CheckingText;
            localStatusText.Text = CheckingText;
            mqttStatusText.Text = CheckingText;
            mongoStatusText.Text = CheckingText;
            easStatusText.Text = CheckingText;
            uptimeText.Text = CheckingText;
            memoryUsageText.Text = CheckingText;
            cpuUsageText.Text = CheckingText;
            messageText.Text = string.Empty;
        }

        /// <summary>
        /// A failed check carries only its message, so every status shows "-" then. Uptime, memory
        /// and CPU stay at zero while the service process is not running.
        /// </summary>
        private void ShowInformation(ServerInformation information)
        {
            serviceStatusText.Text = ValueOrDash(information.ServiceStatus);
            cloudStatusText.Text = ValueOrDash(information.CloudStatus);
            localStatusText.Text = ValueOrDash(information.LocalStatus);
            mqttStatusText.Text = ValueOrDash(information.MqttStatus);
            mongoStatusText.Text = ValueOrDash(information.MongoStatus);
            easStatusText.Text = ValueOrDash(information.EasStatus);
            uptimeText.Text = information.Uptime.ToString(@"d\.hh\:mm\:ss");
            memoryUsageText.Text = information.MemoryUsage.ToString("0.00") + " %";
            cpuUsageText.Text = information.CPUUsage.ToString("0.00") + " %";
            messageText.Text = information.Message ?? string.Empty;
        }

        private static string ValueOrDash(string value)
        {
            return string.IsNullOrEmpty(value) ? "-" : value;
        }
    }
}
