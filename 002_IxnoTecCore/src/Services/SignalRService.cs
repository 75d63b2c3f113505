/*
 * Maintains a SignalR client connection to the server's ReaderStatusHub, using host, port and
 * token from SettingsService.AppSettings. Initialize needs AppSettings already loaded; it wires
 * lifecycle handlers that keep IsConnected current and starts a background retry loop. Both that
 * loop and the Closed handler go through ConnectAsync.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Serilog;
using System;
using System.Threading.Tasks;

namespace IxnoTec.Core.Services
{
    public class SignalRService
    {
        public HubConnection Connection;
        public bool IsConnected;
        private readonly SettingsService _settingsService;

        public SignalRService(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        public async Task Initialize()
        {
            UriBuilder uriBuilder = new UriBuilder
            {
                 Host = _settingsService.AppSettings.ServerHost,
                 Port = _settingsService.AppSettings.ServerPort,
                 Scheme = _settingsService.AppSettings.ServerPort == 443 ? "https" : "http"
            };

            Connection = new HubConnectionBuilder()
                        .WithUrl(new Uri(uriBuilder.Uri, "ReaderStatusHub"), options => 
                        {
                            // Reads the token from AppSettings each time the connection asks for
                            // one, so a token stored later through SettingsService is used.
                            options.AccessTokenProvider = () => Task.FromResult(_settingsService.AppSettings.Token);
                        })
                        .WithAutomaticReconnect()
                        .Build();
            // Runs after automatic reconnection gives up or the connection stops; it makes one
            // more start attempt after two seconds, and a failure there is only logged.
            Connection.Closed += async (error) =>
            {
                IsConnected = false;
                await Task.Delay(2000); // Wait briefly before attempting to reconnect
                await ConnectAsync();
            };
            Connection.Reconnected += (connectionId) =>
            {
                IsConnected = true;
                return Task.CompletedTask;
            };
            Connection.Reconnecting += (error) =>
            {
                IsConnected = false;
                return Task.CompletedTask;
            };

            // Not awaited, so Initialize returns before a connection exists; this retries every two
            // seconds until StartAsync succeeds.
            Task.Run(async () =>
            {
                while (!await ConnectAsync())
                {
                    await Task.Delay(2000);
                }
            });
        }

        /// <summary>
        /// Never throws: any start failure is logged and returned as false, which drives the retry
        /// loop in Initialize.
        /// </summary>
        private async Task<bool> ConnectAsync()
        {
            try
            {
                await Connection.StartAsync().ConfigureAwait(false);
                IsConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "{@Function} Error Information: {@Error}", "SignalRService.ConnectAsync", ex.Message);
                return false;
            }
        }
    }
}
