/*
 * Drives the running service through the shared fixture. One test checks the settings document the
 * service stored and the reader status endpoint. The other subscribes to the dashboard hub, then
 * starts a sync, sends a Zebra read and writes a line to a local TCP port, and waits until all
 * four hub methods have delivered something. Both tests share the fixture's database, cloud and
 * HTTP client with the other tests in the collection.
 */
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using Microsoft.AspNetCore.SignalR.Client;
using MongoDB.Driver;
using System.Collections.Concurrent;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S1 start and S18 dashboard hub, through the running service.
    /// </summary>
    [Collection("Service")]
    public class ServiceStartTests
    {
        private readonly ServiceFixture _service;

        public ServiceStartTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task Start_logs_in_keeps_the_token_and_serves_the_api()
        {
            // Single throws unless exactly one settings document exists, so this also checks that
            // the service keeps a single row.
            var settings = _service.Db.GetCollection<AppSettings>("a_app_settings").Find(Builders<AppSettings>.Filter.Empty).Single();
            Assert.True(_service.Cloud.IsValidToken(settings.Token));
            Assert.False(string.IsNullOrEmpty(settings.RefreshToken));
            Assert.True(settings.ValidTill > DateTime.UtcNow);

            var status = await _service.Get<ReaderServiceInformation>("api/checkreaderservicestatus");
            Assert.Equal(2, status.TotalReaders);
        }

        [Fact]
        public async Task Dashboard_hub_receives_the_service_logs()
        {
            var received = new ConcurrentDictionary<string, string>();
            await using var hub = new HubConnectionBuilder().WithUrl(_service.ServiceUrl + "ServiceHub").Build();
            foreach (string method in new[] { "ReceiveSyncLog", "ReceiveReaderLog", "ReceiveTag", "ReceiveAlarmLog" })
            {
                // Only the last line per method is kept. That is enough, because Count reaches 4
                // only once each of the four methods has fired at least once.
                hub.On<object>(method, line => received[method] = line.ToString());
            }
            // Handlers are registered before StartAsync, so messages sent right after connecting
            // are not missed.
            await hub.StartAsync();

            await _service.Http.GetAsync("api/startsync");
            _service.Zebra.Send("E28011700000020A1B2C3D77,1,-50");
            using (var gate = new System.Net.Sockets.TcpClient())
            {
                await gate.ConnectAsync("127.0.0.1", 4444);
                await gate.GetStream().WriteAsync(System.Text.Encoding.UTF8.GetBytes("GATE00001E28011700000020A1B2C3D78"));
            }

            await _service.WaitFor(() => Task.FromResult(received.Count == 4));
            // Only the tag line is checked for content; the other three methods just have to have
            // fired.
            Assert.Contains("E28011700000020A1B2C3D77", received["ReceiveTag"]);
        }
    }
}
