/*
 * Main window of the UI. The constructor takes the settings, log and API services from the
 * application's service container, builds a view model from the saved settings and binds it, fills
 * in the two version strings and shows the sync view first. The side buttons swap mainContent
 * between user controls that the view model exposes. SetActiveButton highlights the chosen button,
 * and each handler shows or hides the manual sync button for that view. A tray icon resource
 * brings the window back on double-click. Every handler except minimize catches exceptions and
 * logs them, so none escapes from a UI event.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IxnoTec.Core.Services;
using IxnoTec.UI.Helpers;
using IxnoTec.UI.Services;
using IxnoTec.UI.ViewModels;
using H.NotifyIcon;
using Microsoft.Extensions.DependencyInjection;

namespace IxnoTec.UI.Windows
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Created here from the saved settings rather than resolved from the container, and it
        /// supplies every user control that the navigation buttons display.
        /// </summary>
        private readonly MainViewModel _viewModel;
        private TaskbarIcon _trayIcon;
        private readonly LogService _logService;
        private readonly SettingsService _settingsService;
        private readonly ApiService _apiService;

        public MainWindow()
        {
            InitializeComponent();
            _settingsService = App.Services.GetRequiredService<SettingsService>();
            _logService = App.Services.GetRequiredService<LogService>();
            // The settings service must be resolved before this line, because the view model is
            // built from its AppSettings.
            _viewModel = new MainViewModel(_settingsService.AppSettings);
            _apiService = App.Services.GetRequiredService<ApiService>();
            DataContext = _viewModel;
            _viewModel.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "");
            // Comes from the assembly metadata entry with the key "BulkVersion", and is null when
            // no such entry exists because of the ?. on Value.
            _viewModel.SystemVersion = Assembly.GetExecutingAssembly()
                .GetCustomAttributes<AssemblyMetadataAttribute>()
                .FirstOrDefault(attribute => attribute.Key == "BulkVersion")?.Value;
            mainContent.Content = _viewModel.SyncUserControl;
            // The icon is defined as a resource named AppNotifyIcon, and the double-click handler
            // is attached before it is made visible.
            _trayIcon = (TaskbarIcon)FindResource("AppNotifyIcon");
            _trayIcon.TrayMouseDoubleClick += Tb_TrayMouseDoubleClick;
            _trayIcon.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Calls Show to bring the window back from the tray, and logs any failure instead of
        /// letting it escape.
        /// </summary>
        private void Tb_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Show();
            }
            catch (Exception ex)
            {
                _logService.LogError("Tb_TrayMouseDoubleClick", ex);
            }
        }

        /// <summary>
        /// DragMove lets the borderless window be moved by dragging. WPF's DragMove needs the left
        /// button held down, hence the button check, and the catch logs anything it still throws.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                _logService.LogError("Window_MouseDown", ex);
            }
        }

        /// <summary>
        /// Highlights the button, shows the manual sync button and puts the view model's sync
        /// control in the content area; the rfid and alarm handlers follow the same steps.
        /// </summary>
        private void syncBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetActiveButton(syncBtn);
                syncDataBtn.Visibility = Visibility.Visible;
                mainContent.Content = _viewModel.SyncUserControl;
            }
            catch (Exception ex)
            {
                _logService.LogError("syncBtn_Click", ex);
            }
        }

        private void rfidBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetActiveButton(rfidBtn);
                syncDataBtn.Visibility = Visibility.Visible;
                mainContent.Content = _viewModel.ReaderUserControl;
            }
            catch (Exception ex)
            {
                _logService.LogError("rfidBtn_Click", ex);
            }
        }

        /// <summary>
        /// Async void handler: the try/catch inside is what keeps a failed restart call from
        /// reaching the dispatcher unhandled.
        /// </summary>
        private async void restartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _logService.LogWrite("Restarting reader service...");
                await _apiService.RestartReaders();
            }
            catch (Exception ex)
            {
                _logService.LogError("restartMenuItem_Click", ex);
            }
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _logService.LogWrite("Application closed...");
                // Ends the whole application, not just this window, so the tray icon goes too.
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                _logService.LogError("closeBtn_Click", ex);
            }
        }

        /// <summary>
        /// Only minimizes the window and has no try/catch, unlike the other handlers.
        /// </summary>
        private void minimizeBtn_Click(object sender, RoutedEventArgs e)
        {
            _logService.LogWrite("Application minimized...");
            WindowState = WindowState.Minimized;
        }

        private void alarmBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetActiveButton(alarmBtn);
                mainContent.Content = _viewModel.AlarmUserControl;
                syncDataBtn.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                _logService.LogError("alarmBtn_Click", ex);
            }
        }

        private void serverInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetActiveButton(serverInfoBtn);
                syncDataBtn.Visibility = Visibility.Collapsed;
                // CheckStatus runs on every click, before the control is shown, and the manual
                // sync button is hidden for this view.
                _viewModel.InfoUserControl.CheckStatus();
                mainContent.Content = _viewModel.InfoUserControl;
            }
            catch (Exception ex)
            {
                _logService.LogError("alarmBtn_Click", ex);
            }
        }

        /// <summary>
        /// The settings view opens only after a password check in a modal InputWindow.
        /// </summary>
        private void settingsBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                InputWindow inputWindow = new InputWindow();
                // ShowDialog blocks until the input window closes, and its Password is read after
                // that.
                inputWindow.ShowDialog();
                // An empty or null password counts as a cancel: nothing changes and no alert is
                // shown.
                if (!string.IsNullOrEmpty(inputWindow.Password))
                {
                    // A match with the fixed string opens the settings view, and any other
                    // non-empty value shows an error alert.
                    if (inputWindow.Password == "<SETTINGS_PASSWORD>")
                    {
                        _logService.LogWrite("Opening sync settings window...");
                        SetActiveButton(settingsBtn);
                        syncDataBtn.Visibility = Visibility.Collapsed;
                        mainContent.Content = _viewModel.SettingsUserControl;
                    }
                    else
                    {
                        AlertHelper.ShowAlert("Password Error", "Incorrect password!", false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logService.LogError("alarmBtn_Click", ex);
            }
        }

        /// <summary>
        /// Every navigation button is reset to transparent first, so only the button passed in ends
        /// up in the fixed blue highlight.
        /// </summary>
        private void SetActiveButton(Button activeButton)
        {
            syncBtn.Background = Brushes.Transparent;
            rfidBtn.Background = Brushes.Transparent;
            alarmBtn.Background = Brushes.Transparent;
            serverInfoBtn.Background = Brushes.Transparent;
            settingsBtn.Background = Brushes.Transparent;
            activeButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2563EB"));
        }

        /// <summary>
        /// Manual sync: logs through the UI log methods and awaits the API's sync call. The catch
        /// is needed because this is an async void handler.
        /// </summary>
        private async void syncDataBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _logService.LogUI("syncBtn_Click", "Manual sync button clicked");
                await _apiService.StartSync();
            }
            catch (Exception ex)
            {
                _logService.LogUIError("syncBtn_Click", ex);
            }
        }
    }
}
