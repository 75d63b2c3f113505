using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using H.NotifyIcon;
using IxnoTec.Core.Services;
using IxnoTec.UI.CustomMessageBox;
using IxnoTec.UI.Helpers;
using IxnoTec.UI.Services;
using IxnoTec.UI.Windows;
using JsonDataClass;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using MongoDB.Driver;

namespace IxnoTec.UI
{
    public partial class App : Application
    {
        /// <summary>
        /// Built in OnStartup before any window, because every window and view resolves its
        /// services from here in its constructor.
        /// </summary>
        public static IServiceProvider Services { get; private set; }

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Until the first real window is up, closing the spinner or an error message must not
            // end the application on its own; OnLastWindowClose is set once that window shows.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;

            SpinnerWindow spinnerWindow = null;
            try
            {
                Services = BuildServices();

                LogService logService = Services.GetRequiredService<LogService>();
                SettingsService settingsService = Services.GetRequiredService<SettingsService>();
                ApiService apiService = Services.GetRequiredService<ApiService>();
                logService.LogWrite("Application started...");

                // Creates the REST client that every ApiService call uses.
                await apiService.Initialize();

                spinnerWindow = new SpinnerWindow("Loading settings...");
                spinnerWindow.Show();

                // LoadAsync reads MongoDB synchronously, so it runs off the UI thread to keep the
                // spinner drawn while the database answers.
                await Task.Run(() => settingsService.LoadAsync());

                // The tray icon is a resource, not part of a window's visual tree, so H.NotifyIcon
                // only puts it in the tray when asked to; efficiency mode stays off because the app
                // has visible windows.
                ((TaskbarIcon)FindResource("AppNotifyIcon")).ForceCreate(false);

                Window startWindow;
                if (settingsService.AppSettings == null)
                {
                    logService.LogWrite("No settings found, opening server settings window...");
                    startWindow = new ServerSettingsWindows();
                }
                else
                {
                    startWindow = new MainWindow();
                }
                MainWindow = startWindow;
                startWindow.Show();
                spinnerWindow.Close();
                spinnerWindow = null;
                ShutdownMode = ShutdownMode.OnLastWindowClose;

                // Without saved settings there are no credentials for the cloud's token check, so
                // the update check waits for the next start.
                if (settingsService.AppSettings != null)
                {
                    await CheckForUpdate(apiService, logService);
                }
            }
            catch (Exception ex)
            {
                LogError("OnStartup", ex);
                MaterialMessageBox.ShowError("The application could not start: " + ex.Message, "Startup Error");
                Shutdown();
            }
            finally
            {
                spinnerWindow?.Close();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing removes the icon from the tray at once instead of leaving it until the
            // mouse passes over it.
            (TryFindResource("AppNotifyIcon") as TaskbarIcon)?.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Registers the same MongoDB database and services as the Windows service, and the
        /// service's own ServerConfig read from its appsettings.json.
        /// </summary>
        private static IServiceProvider BuildServices()
        {
            var mongoConnectionString = new MongoUrlBuilder
            {
                Server = new MongoServerAddress("127.0.0.1", 27017),
                Username = "<mongo-username>",
                Password = "<mongo-password>",
                DatabaseName = "Antz",
                AuthenticationSource = "admin"
            };

            // Throws FileNotFoundException when the service is not installed beside the app.
            string json = File.ReadAllText(ConfigPathResolver.GetServiceConfigPath());
            Configuration configuration = JsonSerializer.Deserialize<Configuration>(json);

            ServiceCollection services = new ServiceCollection();
            services.AddSingleton<IMongoClient>(serviceProvider => new MongoClient(mongoConnectionString.ToString()));
            services.AddSingleton(serviceProvider =>
            {
                var client = serviceProvider.GetRequiredService<IMongoClient>();
                return client.GetDatabase("Antz");
            });
            services.AddSingleton(Options.Create(configuration.ServerConfig));
            services.AddSingleton<SettingsService>();
            services.AddSingleton<LogService>();
            services.AddSingleton<SignalRService>();
            services.AddSingleton<ApiService>();
            services.AddSingleton<SignalRClientService>();
            return services.BuildServiceProvider();
        }

        /// <summary>
        /// Asks the cloud for the newest version; UpdateHelper offers the download when it differs
        /// from this build's.
        /// </summary>
        private static async Task CheckForUpdate(ApiService apiService, LogService logService)
        {
            try
            {
                JsonVersionResponse version = await apiService.GetVersion();
                if (version != null && version.Success && !string.IsNullOrEmpty(version.Version))
                {
                    new UpdateHelper().CheckUpdate(version.Version, version.DownloadUrl);
                }
                else
                {
                    logService.LogWrite("Update check: no version answer from the server.");
                }
            }
            catch (Exception ex)
            {
                logService.LogError("CheckForUpdate", ex);
            }
        }

        /// <summary>
        /// The log service may itself be what failed to build (no service configuration), so then
        /// the error goes to the trace output instead.
        /// </summary>
        private static void LogError(string function, Exception ex)
        {
            try
            {
                Services.GetRequiredService<LogService>().LogError(function, ex);
            }
            catch (Exception)
            {
                Trace.WriteLine(function + ": " + ex);
            }
        }
    }
}
