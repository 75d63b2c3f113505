using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IxnoTec.Core.Services;
using IxnoTec.UI.Helpers;
using IxnoTec.UI.Windows;
using JsonDataClass.Mongo;
using Microsoft.Extensions.DependencyInjection;

namespace IxnoTec.UI.Views
{
    /// <summary>
    /// Edits the a_app_settings fields that the service reads and only this view writes: the store
    /// code and the Nedap event subscription.
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        private readonly SettingsService _settingsService;
        private readonly LogService _logService;

        public SettingsUserControl(AppSettings appSettings)
        {
            InitializeComponent();
            _settingsService = App.Services.GetRequiredService<SettingsService>();
            _logService = App.Services.GetRequiredService<LogService>();
            ShowSettings(appSettings);
        }

        private void ShowSettings(AppSettings appSettings)
        {
            storeCodeTxtBox.Text = appSettings?.StoreCode ?? string.Empty;
            eventUrlTxtBox.Text = appSettings?.EventWebSocketURL ?? string.Empty;
            eventTokenTxtBox.Text = appSettings?.EventWebSocketAuthToken ?? string.Empty;
            enableEventCheckBox.IsChecked = appSettings?.EnableEventSubscription ?? false;
        }

        private async void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string storeCode = storeCodeTxtBox.Text.Trim();
                string eventUrl = eventUrlTxtBox.Text.Trim();
                string eventToken = eventTokenTxtBox.Text.Trim();
                bool enableEvent = enableEventCheckBox.IsChecked == true;

                saveBtn.IsEnabled = false;
                saveBtnText.Text = "Saving...";

                // MongoDB is read synchronously inside the settings service, so this runs off the
                // UI thread.
                await Task.Run(async () =>
                {
                    _settingsService.AppSettings.StoreCode = storeCode;
                    _settingsService.AppSettings.EventWebSocketURL = eventUrl;
                    _settingsService.AppSettings.EventWebSocketAuthToken = eventToken;
                    _settingsService.AppSettings.EnableEventSubscription = enableEvent;
                    await _settingsService.WriteAsync();
                });

                _logService.LogUI("saveBtn_Click", "Sync settings saved");
                ShowSettings(_settingsService.AppSettings);
                RestartService();
            }
            catch (Exception ex)
            {
                _logService.LogUIError("saveBtn_Click", ex);
                AlertHelper.ShowAlert("Settings", "The settings could not be saved: " + ex.Message, false);
            }
            finally
            {
                saveBtn.IsEnabled = true;
                saveBtnText.Text = "Save";
            }
        }

        /// <summary>
        /// The service keeps the settings it loaded at start and writes its own copy back on its
        /// next login or sync, so it is restarted at once to take the saved values.
        /// </summary>
        private void RestartService()
        {
            if (!ServerSettingsWindows.ServiceExists("CyrivelService"))
            {
                AlertHelper.ShowAlert("Settings", "Settings saved. The service is not installed, so nothing was restarted.", false);
                return;
            }

            _logService.LogUI("RestartService", "Service restart requested");
            ServerSettingsWindows.RestartService("CyrivelService");
        }
    }
}
