/*
 * Builds a SignalR connection to the local service hub, with host and port read from the service's
 * appsettings.json, then retries the first start in the background until it succeeds. The
 * constructor runs this, and Initialize can be called again to rebuild the connection. Every
 * failure is swallowed, so Connection may stay null.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Text.Json;
using System.Threading.Tasks;
using IxnoTec.UI.Helpers;
using IxnoTec.Core.Models;

namespace IxnoTec.UI.Services
{
    public class SignalRClientService
    {
        public HubConnection? Connection { get; set; }

        public SignalRClientService()
        {
            try
            {
                Initialize();
            }
            catch (Exception)
            {
            }
        }

        public async void Initialize()
        {
            // Failures, such as a missing or malformed service config, are caught here: an async
            // void method would otherwise raise them on the UI thread, past the constructor's catch.
            try
            {
                // A connected hub is disposed before a new one replaces it; a hub in any other
                // state is simply replaced.
                if (Connection is not null && Connection.State == HubConnectionState.Connected)
                {
                    await Connection.DisposeAsync();
                }

                string json = System.IO.File.ReadAllText(ConfigPathResolver.GetServiceConfigPath());
                var configuration = JsonSerializer.Deserialize<Configuration>(json);

                Connection = new HubConnectionBuilder()
                        .WithUrl($"http://{configuration.ServerConfig.Local}:{configuration.ServerConfig.Port}/ServiceHub")
                        .WithAutomaticReconnect()
                        .Build();

                Connection.Reconnected += (connectionId) =>
                {
                    return Task.CompletedTask;
                };

                Connection.Reconnecting += (error) =>
                {
                    return Task.CompletedTask;
                };

                // Automatic reconnect covers only drops after a successful start, so the first
                // start is retried here with no delay between attempts.
                _ = Task.Run(async () =>
                {
                    while (!await ConnectAsync()) ;
                });
            }
            catch (Exception)
            {
            }
        }


        private async Task<bool> ConnectAsync()
        {
            try
            {
                await Connection.StartAsync().ConfigureAwait(false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
