/*
 * Drives the running service's alarm paths end to end: a TCP client plays the EAS gate on port
 * 4444, and HTTP posts to the Nedap stub play reader events, while a_anti_theft_log and the alarm
 * status route are read back. Counters are checked as differences from a status read at the start
 * of each test, so totals left by other tests do not matter.
 */
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using MongoDB.Driver;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S8-S10 through the running service: the EAS gate on TCP 4444, the Nedap alarm events and
    /// the alarm counters.
    /// </summary>
    [Collection("Service")]
    public class AlarmTests
    {
        private const string OnShelf = "E28011700000020A1B2C9001";
        private const string Sold = "E28011700000020A1B2C9002";
        private const string Unknown = "E28011700000020A1B2C9003";
        private readonly ServiceFixture _service;

        public AlarmTests(ServiceFixture service)
        {
            _service = service;
            // The upserts put both serials back in the same state whatever an earlier test
            // changed, and the logs are emptied so each test counts only its own. Unknown is never
            // written to a_item_serial here.
            Serials.ReplaceOne(x => x.Epc == OnShelf, new SerialModel { Epc = OnShelf, IsReceived = true }, new ReplaceOptions { IsUpsert = true });
            Serials.ReplaceOne(x => x.Epc == Sold, new SerialModel { Epc = Sold, IsReceived = true, IsSold = true }, new ReplaceOptions { IsUpsert = true });
            Logs.DeleteMany(FilterDefinition<AntiTheftLogModel>.Empty);
        }

        private IMongoCollection<SerialModel> Serials => _service.Db.GetCollection<SerialModel>("a_item_serial");
        private IMongoCollection<AntiTheftLogModel> Logs => _service.Db.GetCollection<AntiTheftLogModel>("a_anti_theft_log");

        private Task<AlarmServiceInformation> Status() => _service.Get<AlarmServiceInformation>("api/checkalarmservicestatus");

        private static async Task<string> Gate(NetworkStream stream, string line)
        {
            await stream.WriteAsync(Encoding.UTF8.GetBytes(line));
            var buffer = new byte[1024];
            int read = await stream.ReadAsync(buffer).AsTask().WaitAsync(TimeSpan.FromSeconds(10));
            return Encoding.UTF8.GetString(buffer, 0, read);
        }

        private async Task<int> PostEvent(string type, string epc)
        {
            // Returns the count the Nedap stub reports as delivered for the event. The tests read
            // 1 as the service being subscribed and 0 as not.
            var response = await _service.Http.PostAsJsonAsync($"http://{ServiceFixture.Address(_service.NedapGate)}/events", new { type, epc });
            return (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("delivered").GetInt32();
        }

        [Fact]
        public async Task The_gate_gets_one_digit_per_epc_and_its_reads_are_logged()
        {
            var before = await Status();
            using var gate = new TcpClient();
            await gate.ConnectAsync("127.0.0.1", 4444);

            // A message no longer than the prefix holds no EPC; the connection stays.
            Assert.Equal("\n", await Gate(gate.GetStream(), "GATE0"));
            // The last piece is shorter than an EPC and is dropped.
            string reply = await Gate(gate.GetStream(), $"GATE00001{OnShelf},{Sold},{Unknown},E2801");

            // Worked through: OnShelf, received and unsold, gets 0 and is the only EPC logged with
            // IsAlarmTriggered. The sold EPC and the unknown one get 1, and the 5-character piece
            // gets no digit, so three logs are expected.
            Assert.Equal("0,1,1\n", reply);
            // Stored while the gate stays connected.
            await _service.WaitFor(() => Task.FromResult(Logs.CountDocuments(FilterDefinition<AntiTheftLogModel>.Empty) == 3));
            var logs = Logs.Find(FilterDefinition<AntiTheftLogModel>.Empty).ToList();
            Assert.All(logs, l => Assert.Equal(ServiceFixture.StoreCode, l.StoreCode));
            Assert.Equal(new[] { OnShelf }, logs.Where(l => l.IsAlarmTriggered).Select(l => l.Epc));

            // Only the alarm is counted.
            var after = await Status();
            Assert.Equal(before.TodayTotalAlarm + 1, after.TodayTotalAlarm);
            Assert.Equal(before.LastHourTotalAlarm + 1, after.LastHourTotalAlarm);
            Assert.True(after.LastAlarm > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public async Task Nedap_alarm_events_are_logged_and_counted_until_the_subscription_stops()
        {
            var before = await Status();

            // The Nedap path logs an alarm even for an EPC missing from a_item_serial, unlike the
            // gate, which gave the unknown EPC a 1 and no alarm.
            Assert.Equal(1, await PostEvent("rfid_alarm", Unknown));
            await _service.WaitFor(() => Task.FromResult(Logs.Find(x => x.Epc == Unknown && x.IsAlarmTriggered).Any()));
            Assert.Equal(before.TodayTotalAlarm + 1, (await Status()).TodayTotalAlarm);

            (await _service.Http.GetAsync("api/stopevent")).EnsureSuccessStatusCode();
            // Polled because stopevent returning is not taken to mean the subscription has ended,
            // and each retry posts Sold again. The delay then gives a late log write time to
            // appear before the test asserts there is none.
            await _service.WaitFor(async () => await PostEvent("rfid_alarm", Sold) == 0);
            await Task.Delay(500);
            Assert.False(Logs.Find(x => x.Epc == Sold).Any());

            (await _service.Http.GetAsync("api/startevent")).EnsureSuccessStatusCode();
            // After startevent only alarms are delivered: an observation must give 0 and an alarm
            // 1. The && skips the alarm post on tries where the observation was still delivered.
            await _service.WaitFor(async () => await PostEvent("rfid_observation", Sold) == 0 && await PostEvent("rfid_alarm", OnShelf) == 1);
        }
    }
}
