/*
 * SignalR hub for POS clients. A new connection receives a Handshake message, becomes known only
 * after Authenticate succeeds, and can then switch its stream on or off with ManageStream.
 * Per-connection state lives in the static PosConnections map keyed by connection id, and
 * OnDisconnectedAsync removes the entry. Each step is logged through LogService with the POS id,
 * or "0" when it is not known.
 */
using IxnoTec.Core.Helpers;
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using Serilog;
using System.Collections.Concurrent;
using System.Text.Json;

namespace IxnoTec.Core.Hubs
{
    public class PosDataHub : Hub
    {
        /// <summary>
        /// Static because SignalR creates a new hub instance per call; concurrent because calls
        /// from different connections run in parallel.
        /// </summary>
        public static ConcurrentDictionary<string, PosModel> PosConnections = new ConcurrentDictionary<string, PosModel>();
        private readonly LogService _logService;
        
        public PosDataHub(IMongoDatabase database, LogService logService)
        {
            _logService = logService;
        }


        public override async Task OnConnectedAsync()
        {
            _logService.LogMongoSignalR("Connect", "pos", "0", "New client");

            // Client'a bağlantı başarılı mesajı gönder
            await Clients.Client(Context.ConnectionId).SendAsync("Handshake", new
            {
                IsSuccess = true,
            });

            await base.OnConnectedAsync();
        }

        public override async Task OnDisconnectedAsync(Exception? exception)
        {
            // The PosId is read before the entry is removed so the log names the POS;
            // unauthenticated connections log "0".
            _logService.LogMongoSignalR("Disconnect", "pos", PosConnections.GetValueOrDefault(Context.ConnectionId)?.PosId.ToString() ?? "0", $"Client disconnected");

            PosModel? removedPos;
            // TryRemove also returns quietly for connections that never authenticated.
            PosConnections.TryRemove(Context.ConnectionId, out removedPos);

            await base.OnDisconnectedAsync(exception);
        }

        // PosAuthenticate (Test)
        public async Task Authenticate(string apikey, int posId)
        {
            // Gelen API key kontrolü
            if (apikey == "<POS_API_KEY>")
            {
                _logService.LogMongoSignalR("Authenticate", "pos", posId.ToString(), "Authentication success");
                // Bağlantı ID'si ile posId'yi eşleştir
                PosConnections[Context.ConnectionId] = new PosModel
                {
                    PosId = posId,
                    IsEnabled = false
                };

                await Clients.Client(Context.ConnectionId).SendAsync("Authenticate", new
                {
                    IsSuccess = true,
                });

                // The group is named after posId, so several connections with the same posId share
                // one group.
                await Groups.AddToGroupAsync(Context.ConnectionId, posId.ToString());
            }
            else
            {
                // Hatalı API key durumunda client'a mesaj gönder
                _logService.LogMongoSignalR("Authenticate", "pos", posId.ToString(), "Authentication failed");
                // No entry is added, so ManageStream ignores this connection until it
                // authenticates.
                await Clients.Client(Context.ConnectionId).SendAsync("Authenticate", new
                {
                    IsSuccess = false,
                });

            }
        }

        public async Task ManageStream(string isEnabled)
        {
            // Only an authenticated connection controls its stream.
            if (!string.IsNullOrEmpty(isEnabled) && PosConnections.ContainsKey(Context.ConnectionId))
            {
                // Any value other than "start", compared case-insensitively through ToLower, stops
                // the stream; for example "STOP" or "pause" both stop it.
                if (isEnabled.ToLower() == "start"){
                    _logService.LogMongoSignalR("ManageStream", "pos", PosConnections[Context.ConnectionId].PosId.ToString(), $"Reading started");
                    PosConnections[Context.ConnectionId].IsEnabled = true;
                    // Local time from DateTime.Now is used for StartDate.
                    PosConnections[Context.ConnectionId].StartDate = DateTime.Now;
                }
                else
                {
                    _logService.LogMongoSignalR("ManageStream", "pos", PosConnections[Context.ConnectionId].PosId.ToString(), $"Reading stopped");
                    PosConnections[Context.ConnectionId].IsEnabled = false;
                    PosConnections[Context.ConnectionId].StartDate = null;
                }
                
                // A reply is sent only when the request was accepted. Empty values and
                // unauthenticated connections get no answer at all.
                await Clients.Client(Context.ConnectionId).SendAsync("ManageStream", new
                {
                    IsSuccess = true,
                    Message = isEnabled.ToLower() == "start" ? "Stream started!" : "Stream stopped!"
                });
            }
        }
    }
}
