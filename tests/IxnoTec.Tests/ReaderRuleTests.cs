/*
 * Tests ReaderService's tag rules in this process, with no reader hardware or service process
 * involved. The service is built on LocalCore's database and settings, with a RecordingHub in
 * place of SignalR. Reflection then replaces its private station list, tag buffer and post queue
 * with the test's own objects, so the tests can see inside. Tests call the private handlers
 * Reader_TagRead, PostTimer_Elapsed and ClearTimer_Elapsed through reflection. They then check the
 * queue, the buffer, the recorded hub sends, or the records written to a_rfid_raw. Each test gets
 * a fresh instance, and Dispose releases the core.
 */
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using JsonDataClass.Mongo;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using System.Collections.Concurrent;
using System.Reflection;
using ReaderModel = IxnoTec.Core.Models.ReaderModel;

namespace IxnoTec.Tests
{
    /// <summary>
    /// The rules tag reading rests on, on a ReaderService of this process whose station list is
    /// set as GetReaders sets it: the antenna EPC patterns, the batched write and the buffer.
    /// </summary>
    public class ReaderRuleTests : IDisposable
    {
        private readonly LocalCore _core = new LocalCore();
        /// <summary>
        /// Records every hub send, so broadcasts can be counted without clients.
        /// </summary>
        private readonly RecordingHub _hub = new RecordingHub();
        private readonly ReaderService _readers;
        /// <summary>
        /// Put into the service in place of its own collections, so assertions see exactly what the
        /// service holds.
        /// </summary>
        private readonly ConcurrentQueue<TagModel> _queue = new ConcurrentQueue<TagModel>();
        private readonly ConcurrentDictionary<string, TagModel> _tags = new ConcurrentDictionary<string, TagModel>();

        public ReaderRuleTests()
        {
            _readers = new ReaderService(_core.Db, _core.Settings, _core.Api, new SignalRService(_core.Settings), _hub, _core.Logs, Options.Create(_core.Config));
            var antennas = new List<AntennaModel>
            {
                new AntennaModel { AntennaId = 1, Name = new List<string> { "1" }, EpcPattern = "*AB" },
                new AntennaModel { AntennaId = 2, Name = new List<string> { "2" }, EpcPattern = "E2*" },
                new AntennaModel { AntennaId = 3, Name = new List<string> { "3" }, EpcPattern = "E2AB" },
                new AntennaModel { AntennaId = 4, Name = new List<string> { "4" }, EpcPattern = "" }
            };
            var station = new RFIDStationModel { StationName = "Station 1" };
            // The reader's address is never listened on. Only its name and antennas matter,
            // because Tag() defaults to "Reader 1" and reads are matched to this reader's antenna
            // patterns.
            station.Readers.Add(new ReaderModel("127.0.0.1:1", false, _core.Logs) { ReaderId = 1, ReaderName = "Reader 1", Station = "Station 1", AntennaList = antennas });
            Set("_stations", new List<RFIDStationModel> { station });
            Set("_tags", _tags);
            Set("_postQueue", _queue);
        }

        public void Dispose()
        {
            _core.Dispose();
        }

        private void Set(string field, object value)
        {
            // Field names must match the private fields exactly. If one is renamed, GetField
            // returns null and SetValue throws NullReferenceException.
            typeof(ReaderService).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_readers, value);
        }

        private void Call(string method, params object[] args)
        {
            // Invoke wraps any exception thrown by the handler in TargetInvocationException.
            typeof(ReaderService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_readers, args);
        }

        private static TagModel Tag(string epc, ushort antenna, string reader = "Reader 1")
        {
            // Sets the antenna name to the antenna id as text, which the stored-record asserts
            // compare against.
            return new TagModel { EPC = epc, READER = reader, ANTENNA = antenna, AntennaName = new List<string> { antenna.ToString() }, COUNT = 1, SeenTime = DateTime.Now };
        }

        private async Task WaitForRaw(long count)
        {
            var raw = _core.Db.GetCollection<RawSerialModel>("a_rfid_raw");
            var until = DateTime.UtcNow.AddSeconds(10);
            // Waits for an exact count. If more records are written than expected, the loop keeps
            // going until the 10 s limit and fails with the message.
            while (raw.CountDocuments(Builders<RawSerialModel>.Filter.Empty) != count)
            {
                Assert.True(DateTime.UtcNow < until, $"a_rfid_raw did not reach {count}");
                await Task.Delay(100);
            }
        }

        [Fact]
        public void The_antenna_pattern_filters_reads_but_every_read_is_broadcast()
        {
            // The cast to object passes the array as one argument; without it, array covariance
            // would spread it as the params array itself.
            Call("Reader_TagRead", (object)new[]
            {
                Tag("E2CDAB", 1), Tag("E2ABCD", 1),   // *AB: ends with AB
                Tag("E2CD01", 2), Tag("30CD01", 2),   // E2*: starts with E2
                Tag("E2AB", 3), Tag("E2ABX", 3),      // no star: exact
                Tag("ANYTHING", 4)                    // empty: all
            });

            // Only the 4 reads that match their antenna's pattern are queued, in arrival order.
            Assert.Equal(new[] { "E2CDAB", "E2CD01", "E2AB", "ANYTHING" }, _queue.Select(t => t.EPC));
            // All 7 reads were broadcast as ReceiveTag, whether or not they were queued.
            Assert.Equal(7, _hub.Sent.Count(s => s.Method == "ReceiveTag"));
        }

        [Fact]
        public async Task A_batch_over_1000_reads_is_written_over_several_ticks()
        {
            for (int i = 0; i < 1500; i++)
            {
                // EPCs are distinct ("E2" plus i padded to 22 digits), so no two merge in a batch.
                // They go straight into the queue, so no pattern check applies.
                _queue.Enqueue(Tag($"E2{i:D22}", 4));
            }

            // The nulls stand in for the timer's sender and event arguments. One tick writes 1000
            // records and leaves 500 queued.
            Call("PostTimer_Elapsed", null, null);
            await WaitForRaw(1000);
            Assert.Equal(500, _queue.Count);
            // The periodic clear keeps the reads not yet written.
            Call("ClearTimer_Elapsed", null, null);
            // A second tick writes the remaining 500, for 1500 in total.
            Call("PostTimer_Elapsed", null, null);
            await WaitForRaw(1500);
        }

        [Fact]
        public async Task A_tag_repeated_in_a_batch_keeps_one_record_with_the_later_values()
        {
            _queue.Enqueue(Tag("E2AB", 3));
            // Same EPC, but with a different reader and antenna, so the surviving record shows
            // which read's values won.
            _queue.Enqueue(Tag("E2AB", 4, "Reader 2"));

            Call("PostTimer_Elapsed", null, null);
            await WaitForRaw(1);

            var raw = _core.Db.GetCollection<RawSerialModel>("a_rfid_raw").Find(Builders<RawSerialModel>.Filter.Empty).Single();
            // PosId holds the read's READER value.
            Assert.Equal("Reader 2", raw.PosId);
            Assert.Equal(4, raw.Antenna);
            Assert.Equal(new List<string> { "4" }, raw.AntennaName);
        }

        [Fact]
        public async Task ClearTags_empties_the_buffer_and_the_queue()
        {
            // E2AB matches antenna 3 exactly and ANY passes antenna 4's empty pattern, so both go
            // into the buffer and the queue.
            Call("Reader_TagRead", (object)new[] { Tag("E2AB", 3), Tag("ANY", 4) });
            Assert.NotEmpty(_tags);

            await _readers.ClearTags();

            Assert.Empty(_tags);
            Assert.Empty(_queue);
        }
    }
}
