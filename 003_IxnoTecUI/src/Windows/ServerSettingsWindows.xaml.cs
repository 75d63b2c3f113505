/*
 * Asks for the server host, scheme, credentials and a local service port, and checks them with a
 * login through ApiService before anything is stored. On success it writes them into the shared
 * settings and saves them. If the named Windows service is installed, it then asks an elevated
 * PowerShell to restart it and opens MainWindow in place of this window. Otherwise the window
 * stays open and an alert says so. The password can be shown in a plain TextBox or hidden in a
 * PasswordBox, and _showPassword tells which box holds the current text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxnoTec.Core.Services;
using IxnoTec.UI.CustomMessageBox;
using IxnoTec.UI.Services;
using JsonDataClass.Mongo;
using Microsoft.Extensions.DependencyInjection;

namespace IxnoTec.UI.Windows
{
    public partial class ServerSettingsWindows : Window
    {
        private readonly LogService _logService;
        private readonly SettingsService _settingsService;
        private readonly ApiService _apiService;
        /// <summary>
        /// True while the plain text box is visible. The text box then holds the current password,
        /// and the PasswordBox copy may be stale.
        /// </summary>
        private bool _showPassword;

        public ServerSettingsWindows()
        {
            InitializeComponent();
            _logService = App.Services.GetRequiredService<LogService>();
            _apiService = App.Services.GetRequiredService<ApiService>();
            _settingsService = App.Services.GetRequiredService<SettingsService>();
            // With no settings loaded yet, each field starts empty.
            serverTxtBox.Text = _settingsService.AppSettings != null ? _settingsService.AppSettings.ServerHost : string.Empty;
            userNameTxtBox.Text = _settingsService.AppSettings != null ? _settingsService.AppSettings.Username : string.Empty;
            passwordPwdBox.Password = _settingsService.AppSettings != null ? _settingsService.AppSettings.Password : string.Empty;
            // The saved port tells the scheme: 443 selects "https", anything else "http".
            schemeComboBox.ItemsSource = new List<string> { "http", "https" };
            // When AppSettings is null, the null-conditional gives null, which is not 443, so
            // "http" is selected.
            schemeComboBox.SelectedIndex = _settingsService.AppSettings?.ServerPort == 443 ? 1 : 0;
        }

        private void serverTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void userNameTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Flow: sync the password boxes, reset the border colours, check that all four inputs are
        /// filled, derive the ports, verify the login, then save and restart the service or show an
        /// alert.
        /// </summary>
        private async void saveBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A password edited while shown as plain text is the one saved.
                if (_showPassword)
                {
                    passwordPwdBox.Password = passwordTxtBox.Text;
                }

                // Borders go back to white on every attempt, so after a failed check only the
                // fields that are still empty turn red.
                serverBorder.BorderBrush = Brushes.White;
                userNameBorder.BorderBrush = Brushes.White;
                passwordBorder.BorderBrush = Brushes.White;
                servicePortBorder.BorderBrush = Brushes.White;

                if (!string.IsNullOrEmpty(serverTxtBox.Text) && !string.IsNullOrEmpty(userNameTxtBox.Text) && !string.IsNullOrEmpty(passwordPwdBox.Password) && !string.IsNullOrEmpty(servicePortTxtBox.Text))
                {
                    // The button is disabled while the login check runs, and each path out of the
                    // check turns it back on, except the one that closes this window.
                    saveBtn.IsEnabled = false;
                    saveBtnText.Text = "Saving...";
                    string scheme = schemeComboBox.SelectedItem as string;
                    string serverhost = serverTxtBox.Text;
                    int serverport = 0;
                    int localPort = 0;

                    if (!string.IsNullOrEmpty(serverhost))
                    {
                        // The server port comes only from the scheme: "https" gives 443 and
                        // anything else gives 80. The text box holds only the host.
                        if (scheme.Equals("https"))
                        {
                            serverport = 443;
                        }
                        else
                        {
                            serverport = 80;
                        }
                    }

                    if (!string.IsNullOrEmpty(servicePortTxtBox.Text))
                    {
                        // int.Parse throws on non-numeric text such as "80a"; the outer catch logs
                        // it and makes the button usable again.
                        localPort = int.Parse(servicePortTxtBox.Text);
                    }

                    // Only the Success flag of the login result is read. On failure the stored
                    // settings stay as they were.
                    if ((await _apiService.CheckLogin(serverhost, serverport, userNameTxtBox.Text, passwordPwdBox.Password)).Success)
                    {
                        // A new settings object is created when none existed, so the assignments
                        // below have a target.
                        if (_settingsService.AppSettings == null)
                        {
                            _settingsService.AppSettings = new AppSettings();
                        }

                        _settingsService.AppSettings.ServerHost = serverhost;
                        _settingsService.AppSettings.ServerPort = serverport;
                        _settingsService.AppSettings.Username = userNameTxtBox.Text;
                        _settingsService.AppSettings.Password = passwordPwdBox.Password;
                        _settingsService.AppSettings.LocalPort = localPort;
                        // The write is awaited before the service check and restart command.
                        await _settingsService.WriteAsync();

                        // If the service is not installed, the settings are saved, this window
                        // stays open and says so.
                        if (ServiceExists("CyrivelService"))
                        {
                            // After the restart request a fresh MainWindow replaces this one. The
                            // return skips re-enabling the button, because this window is closed.
                            RestartService("CyrivelService");
                            MainWindow mainWindow = new MainWindow();
                            mainWindow.Show();
                            Close();
                            return;
                        }
                        saveBtn.IsEnabled = true;
                        saveBtnText.Text = "Save";
                        // This window is hidden while the modal alert is up and shown again after
                        // the alert closes. The other alerts below follow the same pattern.
                        Hide();
                        new AlertMessageBoxWindow("Settings saved. The service is not installed", false).ShowDialog();
                        Show();
                    }
                    else
                    {
                        Hide();
                        saveBtn.IsEnabled = true;
                        saveBtnText.Text = "Save";
                        new AlertMessageBoxWindow("Failed to connect server. Please check the inputs", false).ShowDialog();
                        Show();
                        return;
                    }
                }
                else
                {
                    Hide();
                    new AlertMessageBoxWindow("Please fill all the inputs", false).ShowDialog();
                    Show();

                    // The red borders are applied only after the alert is dismissed.
                    if (string.IsNullOrEmpty(serverTxtBox.Text))
                    {
                        serverBorder.BorderBrush = Brushes.Red;
                    }
                    if (string.IsNullOrEmpty(userNameTxtBox.Text))
                    {
                        userNameBorder.BorderBrush = Brushes.Red;
                    }
                    if (string.IsNullOrEmpty(passwordPwdBox.Password))
                    {
                        passwordBorder.BorderBrush = Brushes.Red;
                    }
                    if (string.IsNullOrEmpty(servicePortTxtBox.Text))
                    {
                        servicePortBorder.BorderBrush = Brushes.Red;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as the login call or the settings write throwing, is
                // only logged here and shows no alert, but the button is made usable again.
                _logService.LogError("saveBtn_Click", ex);
                saveBtn.IsEnabled = true;
                saveBtnText.Text = "Save";
            }
        }

        /// <summary>
        /// Flips between the hidden and the plain password box. The eye image shows Hide.png while
        /// the password is visible and Show.png while it is masked.
        /// </summary>
        private void eyeBtn_Click(object sender, RoutedEventArgs e)
        {
            _showPassword = !_showPassword;
            if (_showPassword)
            {
                // Text is copied each way on a switch, so edits in either box are kept.
                passwordTxtBox.Text = passwordPwdBox.Password;
                passwordPwdBox.Visibility = Visibility.Collapsed;
                passwordTxtBox.Visibility = Visibility.Visible;
            }
            else
            {
                passwordPwdBox.Password = passwordTxtBox.Text;
                passwordPwdBox.Visibility = Visibility.Visible;
                passwordTxtBox.Visibility = Visibility.Collapsed;
            }
            eyeBrush.ImageSource = new BitmapImage(new Uri(_showPassword ? "pack://application:,,,/Images/Hide.png" : "pack://application:,,,/Images/Show.png"));
        }

        /// <summary>
        /// Builds a PowerShell Restart-Service command and starts it elevated. Process.Start
        /// returns once PowerShell is launched, without waiting for the restart to finish, so the
        /// success message means only that the command was started.
        /// </summary>
        internal static void RestartService(string serviceName)
        {
            // Single quotes in the name are doubled, which keeps the name inside the PowerShell
            // quoted string: a name like a'b becomes 'a''b'. A null name yields '' because C#
            // concatenates null as an empty string.
            string command = "Restart-Service -Name '" + serviceName?.Replace("'", "''") + "' -Force";
            // -EncodedCommand expects base64 of UTF-16LE text, which is what Encoding.Unicode
            // produces. The "runas" verb needs UseShellExecute set to true, and it asks the user
            // for elevation.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = "-NoProfile -EncodedCommand " + Convert.ToBase64String(Encoding.Unicode.GetBytes(command)),
                UseShellExecute = true,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden
            };

            try
            {
                Process.Start(startInfo);
                MessageBox.Show("Service restart command sent successfully!");
            }
            catch (Win32Exception)
            {
                MessageBox.Show("Admin access was denied. The service cannot be restarted.");
            }
        }

        /// <summary>
        /// Compares the name case-insensitively against every service installed on the local
        /// machine.
        /// </summary>
        internal static bool ServiceExists(string serviceName)
        {
            return ServiceController.GetServices().Any(s => s.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase));
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Shuts down the whole application, not only this window.
            Application.Current.Shutdown();
        }
    }
}
