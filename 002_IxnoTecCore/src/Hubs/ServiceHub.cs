/*
 * SignalR hub with no methods of its own: its connect and disconnect overrides only call the base
 * Hub, so clients can connect but have nothing to invoke here.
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
    public class ServiceHub : Hub
    {
        public override async Task OnConnectedAsync()
        {
            await base.OnConnectedAsync();
        }

        public override async Task OnDisconnectedAsync(Exception? exception)
        {
            await base.OnDisconnectedAsync(exception);
        }
    }
}
