using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace IxnoTec.Service
{
    /// <summary>
    /// Represents a background service that executes a long-running task.
    /// </summary>
    public class Worker : BackgroundService
    {
        private readonly ILogger<Worker> _logger;
        private readonly StartupPipeline _pipeline;

        /// <summary>
        /// Represents a Worker class that implements the BackgroundService class.
        /// </summary>
        public Worker(ILogger<Worker> logger, StartupPipeline pipeline)
        {
            _logger = logger;
            _pipeline = pipeline;
        }

        /// <summary>
        /// This method is the entry point for the background service and is executed asynchronously.
        /// It performs a long-running task until the specified stoppingToken is triggered.
        /// </summary>
        /// <param name="stoppingToken">A token that indicates if the service should be stopped.</param>
        /// <returns>A task representing the execution of the background service.</returns>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Startup, including the unbounded login retry, must finish before the idle loop
            // begins.
            await _pipeline.StartAsync(stoppingToken);

            // Keeps ExecuteAsync running after startup so the host treats the service as alive.
            while (!stoppingToken.IsCancellationRequested)
            {
                // When stop is requested, the delay throws a cancellation exception, which ends
                // the loop before the next five-second check.
                await Task.Delay(5000, stoppingToken);
            }
        }
    }
}
