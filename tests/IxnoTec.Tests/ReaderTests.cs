/*
 * End-to-end tests against the real service process that ServiceFixture starts. The fixture is
 * shared through the "Service" collection, so all tests use one service, database, cloud stub and
 * reader stubs, and state carries over between them. Reads go in through the line device or a
 * posted reader event and are looked up in a_rfid_raw. Station and status data come from the
 * service's HTTP endpoints, and reader status reports come from the calls the cloud stub records.
 * Counters are compared with before-and-after snapshots rather than absolute values, because other
 * tests also read tags.
 */
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using Microsoft.AspNetCore.SignalR.Client;
using MongoDB.Driver;
using System.Net.Http.Json;
using ReaderModel = JsonDataClass.Mongo.ReaderModel;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S2-S6 through the running service: stations, restart, tag reading and the reader
    /// status report to the cloud hub.
    /// </summary>
    [Collection("Service")]
    public class ReaderTests
    {
        private readonly ServiceFixture _service;

        public ReaderTests(ServiceFixture service)
        {
            _service = service;
        }

        // A read sent while the service is still reconnecting to the reader is lost: the read is
        // repeated until it is stored.
        private async Task<RawSerialModel> ReadUntilStored(string epc, Func<Task> read)
        {
            RawSerialModel raw = null;
            // Looks up the EPC on each pass and repeats the read when it is missing, for up to 30
            // s. The 1.5 s pause gives the service time to write a batch before the next check.
            await _service.WaitFor(async () =>
            {
                raw = _service.Db.GetCollection<RawSerialModel>("a_rfid_raw").Find(x => x.Epc == epc).FirstOrDefault();
                if (raw == null)
                {
                    await read();
                    await Task.Delay(1500);
                }
                return raw != null;
            }, 30);
            return raw;
        }

        [Fact]
        public async Task Stations_lists_the_cloud_readers_and_stores_them_for_the_tills()
        {
            // Get returns null if the request fails, and Single then throws.
            var stations = await _service.Get<List<ServiceFixture.StationDto>>("api/stations");

            var readers = stations.Single(s => s.StationName == "Station 1").Readers;
            // Sorted, so the assertion doesn't depend on the order the service lists readers in.
            Assert.Equal(new[] { "Nedap 1", "Reader 1" }, readers.Select(r => r.ReaderName).Order());
            Assert.All(readers, r => Assert.True(r.IsConnected));
            var stored = _service.Db.GetCollection<ReaderModel>("a_rfid_reader").Find(Builders<ReaderModel>.Filter.Empty).ToList();
            // Stored readers are found by Model, which holds the reader name. The event reader is
            // stored with its own name as its only antenna name.
            Assert.Equal(new List<string> { "1", "2" }, stored.Single(r => r.Model == "Reader 1").AntennaName);
            Assert.Equal(new List<string> { "Nedap 1" }, stored.Single(r => r.Model == "Nedap 1").AntennaName);
            Assert.Equal(10, stored.Single(r => r.Model == "Reader 1").BufferTime);
        }

        [Fact]
        public async Task Restart_adds_stations_new_on_the_cloud_once()
        {
            // Adds a station to the cloud data only. The two restarts below check that it is added
            // once and that existing stations are not duplicated.
            _service.Cloud.AddStation(new RfidStation { StationId = 9, StationName = "Station 9", ReaderList = new List<RFIDReadersConfig>() });

            (await _service.Http.GetAsync("api/restartreaders")).EnsureSuccessStatusCode();
            (await _service.Http.GetAsync("api/restartreaders")).EnsureSuccessStatusCode();

            var stations = await _service.Get<List<ServiceFixture.StationDto>>("api/stations");
            Assert.Single(stations, s => s.StationName == "Station 9");
            Assert.Single(stations, s => s.StationName == "Station 1");
        }

        [Fact]
        public async Task Reads_of_both_reader_kinds_are_stored_and_counted()
        {
            // Snapshot taken first; the counters are shared with other tests, hence the >= checks
            // below.
            var before = await _service.Get<ReaderServiceInformation>("api/checkreaderservicestatus");

            // The line format is EPC, antenna, RSSI. The async lambda wraps the synchronous Send.
            var zebra = await ReadUntilStored("E28011700000020A1B2C5001", async () => _service.Zebra.Send("E28011700000020A1B2C5001,2,-48"));
            // Posted straight to the reader stub with an absolute URL, which overrides the service
            // BaseAddress.
            var nedap = await ReadUntilStored("E28011700000020A1B2C5002", () => _service.Http.PostAsJsonAsync($"http://{ServiceFixture.Address(_service.NedapReader)}/events", new { type = "rfid_observation", epc = "E28011700000020A1B2C5002" }));

            Assert.Equal("Reader 1", zebra.PosId);
            Assert.Equal(2, zebra.Antenna);
            Assert.Equal(new List<string> { "2" }, zebra.AntennaName);
            Assert.Equal(new List<string> { "Nedap 1" }, nedap.AntennaName);
            var after = await _service.Get<ReaderServiceInformation>("api/checkreaderservicestatus");
            Assert.True(after.TotalScanned >= before.TotalScanned + 2);
            Assert.True(after.TodayTotalScanned >= before.TodayTotalScanned + 2);
            // Both readers must still be connected after the reads.
            Assert.Equal(2, after.ConnectedReaders);
        }

        [Fact]
        public async Task An_offline_antenna_and_an_offline_reader_are_reported_once()
        {
            // Counts the cloud stub's recorded calls of one method for reader id 1.
            int Calls(string method) => _service.Cloud.GetReaderStatusCalls().Count(c => c.Method == method && c.ReaderId == 1);
            // A reader still connecting at start may have been reported already.
            int readerCalls = Calls("UpdateReaderStatus");
            int antennaCalls = Calls("UpdateAntennaStatus");

            int passes = 0;
            // Each reader log line containing "Syncing RFID" counts as one sync pass; Interlocked
            // is used because the handler runs off the test thread.
            await using var hub = new HubConnectionBuilder().WithUrl(_service.ServiceUrl + "ServiceHub").Build();
            hub.On<string>("ReceiveReaderLog", line => { if (line.Contains("Syncing RFID")) Interlocked.Increment(ref passes); });
            await hub.StartAsync();

            try
            {
                _service.Zebra.Send("ANTENNA,2,OFF");
                // The OFF line must produce exactly one antenna status call.
                await _service.WaitFor(() => Task.FromResult(Calls("UpdateAntennaStatus") == antennaCalls + 1));
                // The antenna stays off, with the reader connected, for more sync passes.
                int seen = passes;
                await _service.WaitFor(() => Task.FromResult(passes >= seen + 3));
                // Still one call after three more passes, so the antenna is not reported again on
                // every pass.
                Assert.Equal(antennaCalls + 1, Calls("UpdateAntennaStatus"));
                // Stopping the device closes its listener and connections, which takes reader 1
                // offline.
                _service.Zebra.Stop();
                await _service.WaitFor(() => Task.FromResult(Calls("UpdateReaderStatus") == readerCalls + 1));
                // Waits through further passes before checking that neither count grew.
                await Task.Delay(3000);

                Assert.Equal(readerCalls + 1, Calls("UpdateReaderStatus"));
                Assert.Equal(antennaCalls + 1, Calls("UpdateAntennaStatus"));
                // The antenna report names antenna 2, the one set OFF.
                Assert.Equal("2", _service.Cloud.GetReaderStatusCalls().Last(c => c.Method == "UpdateAntennaStatus").Antennas);
            }
            finally
            {
                // The reader comes back on the service's next connection check.
                _service.Zebra.Stop();
                // Stop runs first so the old listener releases the port before Start binds it
                // again, even if the test failed before its own Stop.
                _service.Zebra.Start();
            }
            // Waits until both readers are connected again, so later tests in the collection start
            // from the same state.
            await _service.WaitFor(async () => (await _service.Get<ReaderServiceInformation>("api/checkreaderservicestatus")).ConnectedReaders == 2, 30);
        }
    }
}
