using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using Microsoft.Extensions.Options;
using Polly;
using System.Threading;
using System.Threading.Tasks;

namespace IxnoTec.Service
{
    /// <summary>
    /// Service class responsible for coordinating the startup and initialization of various services.
    /// </summary>
    public class StartupPipeline
    {
        private readonly SyncService _syncService;
        private readonly ReaderService _readerService;
        private readonly ApiService _apiService;
        private readonly AlarmService _alarmService;
        private readonly LogService _logService;
        private readonly ServerConfig _serverConfig;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="apiService">The API service used for communication with an external API.</param>
        /// <param name="readerService">The service responsible for reader operations.</param>
        /// <param name="syncService">The service for synchronizing database with eHouse</param>
        /// <param name="alarmService">The service for handling alarms and notifications.</param>
        /// <param name="logService">The service for logging</param>
        /// <param name="serverConfig">The configuration settings for the server.</param>
        public StartupPipeline(ApiService apiService, ReaderService readerService, SyncService syncService, AlarmService alarmService, LogService logService, IOptions<ServerConfig> serverConfig)
        {
            _syncService = syncService;
            _readerService = readerService;
            _apiService = apiService;
            _alarmService = alarmService;
            _logService = logService;
            _serverConfig = serverConfig.Value;
        }

        /// <summary>
        /// Asynchronously starts the pipeline by performing the necessary steps for system startup.
        /// </summary>
        /// <param name="token">A cancellation token to cancel the startup process.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public async Task StartAsync(CancellationToken token)
        {
            // Initialization runs before the first login attempt and outside the retry policy, so
            // a failure here is not retried.
            await _apiService.Initialize();

            _logService.LogWrite("Logging in...");

            // 1. Using Polly to perform login with retries; a stop request ends the wait between
            // attempts with an OperationCanceledException.
            var result = await Policy
                .Handle<HttpRequestException>()
                .OrResult<JsonDataClass.JsonAuthResponse>(r => !r.Success)
                .WaitAndRetryForeverAsync(
                    _ => TimeSpan.FromSeconds(5),
                    (outcome, delay) =>
                    {
                        // The delay is always 5 seconds, so the message reads "Retrying in 5s".
                        _logService.LogWrite($"Login failed. Retrying in {delay.Seconds}s");
                    }
                )
                .ExecuteAsync(async _ => await _apiService.ApiLogin(_serverConfig.Username, _serverConfig.Password), token);

            if (!result.Success)
            {
                _logService.LogWrite("Failed to login");
                return;
            }
            // Each service below is started only after a successful login, and in this order:
            // reader forwarding, then sync, then alarms.
            _logService.LogWrite("Login successful");

            // 2. Start background send storage data task
            _readerService.Initialize();

            // 3. Poll data from eHouse server
            _syncService.Initialize();

            // 4. Start task to generate email alarms
            _alarmService.Initialize();
        }
    }
}
