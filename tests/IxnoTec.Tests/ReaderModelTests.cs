/*
 * Tests ReaderModel on its own, without the service process. Each test opens a loopback listener
 * or an event stub on a free port and builds a reader that points at it. Construction alone makes
 * the reader connect, so a test accepts the connection right after building it. The test then
 * waits on TaskCompletionSources fed by the reader's TagRead, ConnectStatus and DisconnectStatus
 * events, writes text lines or posts events, and checks what came back. Every wait is bounded by
 * Timeout, so a missing event fails the test instead of hanging it.
 */
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using MongoDB.Driver;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace IxnoTec.Tests
{
    /// <summary>
    /// The live reader against its stand-ins: a TcpListener here plays the Zebra-type reader
    /// (one text line per read), NedapStubServer the Nedap event websocket.
    /// </summary>
    public class ReaderModelTests
    {
        /// <summary>
        /// Bounds every await in these tests; when it runs out, WaitAsync throws TimeoutException
        /// and the test fails.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        // LogService only touches the database in its LogMongo* methods, which ReaderModel never calls.
        private static readonly LogService Logs = new LogService(new MongoClient("mongodb://127.0.0.1:1").GetDatabase("x"));

        /// <summary>
        /// Builds a line-reader at the listener's real port, since the listener was bound to port
        /// 0. Antenna 1 is enabled and has two names, and antenna 2 is disabled. The tests depend
        /// on this: a read on 1 carries both names, and a read on 2 is dropped.
        /// </summary>
        private static ReaderModel NewZebra(TcpListener device)
        {
            // The false flag picks the line-reader kind; the event-reader test passes true and
            // expects IsNedap on its reads.
            return new ReaderModel($"127.0.0.1:{((IPEndPoint)device.LocalEndpoint).Port}", false, Logs)
            {
                ReaderId = 7,
                ReaderName = "DOOR-1",
                Station = "ST-1",
                AntennaList = new List<AntennaModel>
                {
                    new AntennaModel { AntennaId = 1, Name = new List<string> { "POS-01", "POS-02" }, IsEnabled = true },
                    new AntennaModel { AntennaId = 2, Name = new List<string> { "POS-03" }, IsEnabled = false }
                }
            };
        }

        private static TcpListener StartDevice()
        {
            // Port 0 lets the OS pick a free port, so tests don't clash over a fixed one.
            var device = new TcpListener(IPAddress.Loopback, 0);
            device.Start();
            return device;
        }

        /// <summary>
        /// Writes the text exactly as given. Callers add the newline terminators themselves, so
        /// several lines can arrive in one write and the reader has to split them.
        /// </summary>
        private static async Task WriteLines(TcpClient client, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            await client.GetStream().WriteAsync(bytes);
        }

        /// <summary>Collects every read and completes when a read with the given EPC arrives.</summary>
        private static TaskCompletionSource<bool> WaitForEpc(ReaderModel reader, ConcurrentQueue<TagModel> reads, string epc)
        {
            // RunContinuationsAsynchronously keeps the awaiting test code off the thread that
            // raises TagRead, because TrySetResult runs inside that handler.
            var seen = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            reader.TagRead += tags =>
            {
                // Every read is queued, including any read after the match, so tests can check the
                // full set the reader raised.
                foreach (TagModel tag in tags)
                {
                    reads.Enqueue(tag);
                    if (tag.EPC == epc)
                    {
                        // TrySetResult rather than SetResult, so a repeated EPC doesn't throw
                        // inside the event handler.
                        seen.TrySetResult(true);
                    }
                }
            };
            return seen;
        }

        [Fact]
        public async Task Reads_come_only_from_enabled_antennas_named_by_the_antenna()
        {
            using var device = StartDevice();
            var reader = NewZebra(device);
            var reads = new ConcurrentQueue<TagModel>();
            var seen = WaitForEpc(reader, reads, "E28011700000020A1B2C3D01");
            using var client = await device.AcceptTcpClientAsync().WaitAsync(Timeout);

            // Antenna 2 is disabled and 9 unknown; the enabled antenna 1 reads last.
            await WriteLines(client, "E28011700000020A1B2C3D02,2,-60\nE28011700000020A1B2C3D09,9,-55\nE28011700000020A1B2C3D01,1,-52\n");
            // The awaited EPC comes on the last line. Lines are handled in order, so by now the
            // two earlier lines have been processed, and Assert.Single shows they were dropped
            // rather than delayed.
            await seen.Task.WaitAsync(Timeout);

            TagModel tag = Assert.Single(reads);
            Assert.Equal("E28011700000020A1B2C3D01", tag.EPC);
            Assert.Equal("DOOR-1", tag.READER);
            Assert.Equal(1, tag.ANTENNA);
            Assert.Equal(new List<string> { "POS-01", "POS-02" }, tag.AntennaName);
            Assert.Equal(1, tag.COUNT);
            // RSSI comes from the third comma field of the line, and ANTENNA from the second.
            Assert.Equal(-52, tag.RSSI);
            Assert.False(tag.IsNedap);
        }

        [Fact]
        public async Task Connect_and_loss_are_reported()
        {
            using var device = StartDevice();
            var reader = NewZebra(device);
            // Typed string to capture the reader name that ConnectStatus passes.
            var connected = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            var disconnected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            reader.ConnectStatus += name => connected.TrySetResult(name);
            reader.DisconnectStatus += success => disconnected.TrySetResult(success);

            using var client = await device.AcceptTcpClientAsync().WaitAsync(Timeout);
            // ConnectStatus passes ReaderName, and IsConnected is already true when it is raised.
            Assert.Equal("DOOR-1", await connected.Task.WaitAsync(Timeout));
            Assert.True(reader.IsConnected);

            // Closing the accepted socket ends the reader's stream, which it reports as a loss
            // with false.
            client.Close();
            Assert.False(await disconnected.Task.WaitAsync(Timeout));
            Assert.False(reader.IsConnected);
            // After the loss every antenna reads as disconnected, the disabled one included.
            Assert.All(reader.CheckAntennaStatus(), a => Assert.False(a.IsConnected));
        }

        [Fact]
        public async Task A_failed_connect_leaves_the_reader_disconnected()
        {
            var device = StartDevice();
            // Stopping at once frees the port but keeps LocalEndpoint readable, so NewZebra gets a
            // port where the connection is refused.
            device.Stop();
            var reader = NewZebra(device);
            var disconnected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            reader.DisconnectStatus += success => disconnected.TrySetResult(success);

            // A refused connect is reported through the same DisconnectStatus event, also with
            // false.
            Assert.False(await disconnected.Task.WaitAsync(Timeout));
            Assert.False(reader.IsConnected);
        }

        [Fact]
        public async Task CheckAntennaStatus_reflects_antenna_status_lines()
        {
            using var device = StartDevice();
            var reader = NewZebra(device);
            // Enables antenna 2 so both antennas are enabled and only the status line tells them
            // apart.
            reader.AntennaList[1].IsEnabled = true;
            var reads = new ConcurrentQueue<TagModel>();
            var seen = WaitForEpc(reader, reads, "E28011700000020A1B2C3D01");
            using var client = await device.AcceptTcpClientAsync().WaitAsync(Timeout);

            // Lines are handled in order, so the read after the status line shows it was applied.
            await WriteLines(client, "ANTENNA,2,OFF\nE28011700000020A1B2C3D01,1,-52\n");
            await seen.Task.WaitAsync(Timeout);

            List<AntennaModel> antennas = reader.CheckAntennaStatus();
            // CheckAntennaStatus returns the reader's own AntennaList instance, not a copy.
            Assert.Same(reader.AntennaList, antennas);
            // Antenna 1 got no status line of its own, yet it reads as connected while the link is
            // up.
            Assert.True(antennas[0].IsConnected);
            Assert.False(antennas[1].IsConnected);
        }

        [Fact]
        public async Task Nedap_reader_reads_observations_but_not_alarms()
        {
            // Created with a null token argument, like the fixture's reader stub; the fixture's
            // gate stub is the one given a token.
            var stub = NedapStubServer.Create("http://127.0.0.1:0", null);
            await stub.StartAsync();
            try
            {
                // After StartAsync, Urls holds the bound address with the real port that replaced
                // 0.
                var address = new Uri(stub.Urls.First());
                using var http = new HttpClient { BaseAddress = address };
                // No AntennaList is set; the asserts below show that event reads get antenna 0 and
                // the reader's name as their only antenna name.
                var reader = new ReaderModel($"127.0.0.1:{address.Port}", true, Logs) { ReaderId = 8, ReaderName = "NEDAP-1", Station = "ST-1" };
                var reads = new ConcurrentQueue<TagModel>();
                var seen = WaitForEpc(reader, reads, "E28011700000020A1B2C3D22");
                var connected = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                var disconnected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                reader.ConnectStatus += name => connected.TrySetResult(name);
                reader.DisconnectStatus += success => disconnected.TrySetResult(success);
                Assert.Equal("NEDAP-1", await connected.Task.WaitAsync(Timeout));

                // Posts one event to the stub and returns its delivered count. Zero means the
                // reader's subscription did not receive it.
                async Task<int> Post(string type, string epc)
                {
                    var response = await http.PostAsJsonAsync("/events", new { type, epc, time = "2026-03-01T10:15:00Z" });
                    response.EnsureSuccessStatusCode();
                    return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("delivered").GetInt32();
                }

                // Connected is raised once the subscribe request is sent; the stand-in may take a
                // moment longer to register it.
                var deadline = DateTime.UtcNow + Timeout;
                // Posts the first observation again until at least one subscriber gets it, so the
                // reader receives it exactly once. Once the deadline passes the loop ends without
                // throwing, and the later seen wait fails instead.
                while (await Post("rfid_observation", "E28011700000020A1B2C3D21") == 0 && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(20);
                }
                // The alarm is posted between two observations, so the exact sequence below shows
                // it was dropped and not reordered.
                await Post("rfid_alarm", "E28011700000020A1B2C3DAA");
                await Post("rfid_observation", "E28011700000020A1B2C3D22");
                await seen.Task.WaitAsync(Timeout);

                Assert.Equal(new[] { "E28011700000020A1B2C3D21", "E28011700000020A1B2C3D22" }, reads.Select(t => t.EPC));
                TagModel tag = reads.First();
                Assert.True(tag.IsNedap);
                Assert.Equal("NEDAP-1", tag.READER);
                Assert.Equal(0, tag.ANTENNA);
                Assert.Equal(new List<string> { "NEDAP-1" }, tag.AntennaName);
                // The event's time string is in UTC, and SeenTime holds it converted to local
                // time.
                Assert.Equal(new DateTime(2026, 3, 1, 10, 15, 0, DateTimeKind.Utc).ToLocalTime(), tag.SeenTime);

                // Stopping the stub ends the websocket, which the reader reports as a loss with
                // false.
                await stub.StopAsync().WaitAsync(Timeout);
                Assert.False(await disconnected.Task.WaitAsync(Timeout));
                Assert.False(reader.IsConnected);
            }
            finally
            {
                // Disposed in finally so the stub's listener is released even when an assert
                // fails.
                await stub.DisposeAsync();
            }
        }
    }
}
