/*
 * Exercises the sync pass of the running service. Each test changes the fixture's cloud data or
 * its failure switches, or inserts rows into local Mongo collections. It then calls api/startsync
 * and polls with WaitFor until the effect shows in Mongo, in the cloud's records or in the sync
 * counters. Any cloud switch or setting a test flips is restored in a finally block, because every
 * test in the collection shares one cloud and one database. Counters such as TotalSync, FailedSync
 * and RejectedPostings are read before acting and compared as growth, since earlier tests may
 * already have raised them.
 */
using CloudStub;
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using MongoDB.Driver;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S7 cloud sync through the running service (started again with api/startsync), and the
    /// rules it rests on. The cloud stand-in keeps Singapore wall-clock times.
    /// </summary>
    [Collection("Service")]
    public class SyncTests
    {
        private readonly ServiceFixture _service;

        public SyncTests(ServiceFixture service)
        {
            _service = service;
        }

        private static DateTime CloudNow()
        {
            // DateTime.UtcNow has Kind Utc, so the conversion starts from UTC and returns that
            // zone's wall-clock time for the UpdatedDate of cloud serials.
            return TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Singapore Standard Time");
        }

        private IMongoCollection<SerialModel> Serials => _service.Db.GetCollection<SerialModel>("a_item_serial");

        /// <summary>
        /// FirstOrDefault gives null when the EPC is absent, which lets the tests wait for a row to
        /// appear or disappear.
        /// </summary>
        private SerialModel Local(string epc) => Serials.Find(x => x.Epc == epc).FirstOrDefault();

        private Task<SyncServiceInformation> Status() => _service.Get<SyncServiceInformation>("api/checksyncservicestatus");

        /// <summary>
        /// EnsureSuccessStatusCode throws HttpRequestException on a non-2xx answer, so a refused
        /// start fails the test at once.
        /// </summary>
        private async Task StartSync()
        {
            (await _service.Http.GetAsync("api/startsync")).EnsureSuccessStatusCode();
        }

        [Fact]
        public async Task Sync_pulls_settings_and_serials_and_pushes_pending_rows()
        {
            var before = await Status();
            _service.Cloud.AddSerial(new CloudSerial { Epc = "E28011700000020A1B2C7001", ItemMasterCode = "SKU-7001", WarehouseCode = "WH01", ItemBrandId = 1, BinId = 101, IsReceived = true, UpdatedDate = CloudNow() });
            _service.Db.GetCollection<MarkSoldSerialModel>("a_sold_serial").InsertOne(new MarkSoldSerialModel { Epc = "E28011700000020A1B2C0002", ItemMasterCode = "SKU-1001", Qty = 1, PosId = "1", CreatedDate = DateTime.Now });
            _service.Db.GetCollection<AntiTheftLogModel>("a_anti_theft_log").InsertOne(new AntiTheftLogModel { Epc = "E28011700000020A1B2C7002", StoreCode = "WH01", IsAlarmTriggered = true, CreatedDate = DateTime.Now });

            await StartSync();

            // The three waits cover the pull of the new serial and the push of both pending
            // collections. A pushed row is deleted locally, so a count of zero means every pending
            // row went out.
            await _service.WaitFor(() => Task.FromResult(Local("E28011700000020A1B2C7001") != null));
            await _service.WaitFor(() => Task.FromResult(_service.Db.GetCollection<MarkSoldSerialModel>("a_sold_serial").CountDocuments(FilterDefinition<MarkSoldSerialModel>.Empty) == 0));
            await _service.WaitFor(() => Task.FromResult(_service.Db.GetCollection<AntiTheftLogModel>("a_anti_theft_log").CountDocuments(FilterDefinition<AntiTheftLogModel>.Empty) == 0));
            Assert.Contains(_service.Cloud.GetMarkSoldPostings(), p => p.Epc == "E28011700000020A1B2C0002");
            Assert.Contains(_service.Cloud.GetAntiTheftLogs(), p => p.Epc == "E28011700000020A1B2C7002" && p.WarehouseCode == "WH01");
            // Besides recording the posting, the cloud must now report this EPC's serial as sold.
            Assert.True(_service.Cloud.FindSerial("E28011700000020A1B2C0002").IsSold);
            // Exactly one pass is expected between the two Status reads. Any extra start in
            // between would break the equality.
            Assert.Equal(before.TotalSync + 1, (await Status()).TotalSync);

            // The cloud's middleware settings were copied into the settings document.
            var settings = _service.Db.GetCollection<AppSettings>("a_app_settings").Find(FilterDefinition<AppSettings>.Empty).Single();
            // The settings are read back from Mongo, not from the service's memory, so these
            // checks need the copied values to have been written.
            Assert.Equal("V2/MarkSold/GetSerialCount", settings.GetSerialCountApi);
            Assert.Equal(100, settings.BatchSize);
            Assert.True(settings.EnableSerialSync);
            Assert.NotNull(settings.LastSync);
        }

        [Fact]
        public async Task An_incremental_sync_updates_a_known_serial_and_keeps_local_rows()
        {
            _service.Cloud.Change(d =>
            {
                var known = d.Serials.Single(s => s.Epc == "E28011700000020A1B2C0003");
                known.IsSold = true;
                known.IsReceived = false;
                known.UpdatedDate = CloudNow();
            });
            // A row only this side knows: an incremental sync keeps it, a full one would not.
            Serials.InsertOne(new SerialModel { Epc = "LOCAL-ONLY-7003", IsReceived = true });

            await StartSync();

            // The local copy of the changed serial must come to read as sold. The local-only row
            // inserted above must still be there afterwards.
            await _service.WaitFor(() => Task.FromResult(Local("E28011700000020A1B2C0003").IsSold));
            Assert.NotNull(Local("LOCAL-ONLY-7003"));
        }

        [Fact]
        public async Task A_full_sync_rebuilds_the_serials_page_by_page()
        {
            // This local-only row must be gone after a full sync, and matching counts show the
            // rebuilt collection holds exactly the cloud's serials.
            Serials.InsertOne(new SerialModel { Epc = "LOCAL-ONLY-7004", IsReceived = true });
            _service.Cloud.Change(d =>
            {
                d.Settings.EnableFullSync = true;
                // A batch of 2 forces several pages, so the cloud count is reached only if every
                // page is stored.
                d.Settings.SerialSyncBatch = 2;
            });
            try
            {
                await StartSync();

                long cloudCount = _service.Cloud.Read(d => d.Serials.Count);
                await _service.WaitFor(() => Task.FromResult(Local("LOCAL-ONLY-7004") == null && Serials.CountDocuments(FilterDefinition<SerialModel>.Empty) == cloudCount));
            }
            finally
            {
                // Restored so that later tests run incremental passes with pages of 100 and keep
                // their local-only rows.
                _service.Cloud.Change(d =>
                {
                    d.Settings.EnableFullSync = false;
                    d.Settings.SerialSyncBatch = 100;
                });
            }
        }

        [Fact]
        public async Task A_rejected_push_leaves_the_local_rows()
        {
            var sold = _service.Db.GetCollection<MarkSoldSerialModel>("a_sold_serial");
            // RejectedPostings is a running total shared across tests, so the wait below measures
            // growth from this value.
            int rejected = _service.Cloud.Read(d => d.RejectedPostings);
            _service.Cloud.Change(d => d.RejectPostings = true);
            try
            {
                sold.InsertOne(new MarkSoldSerialModel { Epc = "E28011700000020A1B2C0001", ItemMasterCode = "SKU-1001", Qty = 1, PosId = "1", CreatedDate = DateTime.Now });

                await StartSync();

                // The first post and its 5 retries are all refused.
                await _service.WaitFor(() => Task.FromResult(_service.Cloud.Read(d => d.RejectedPostings) >= rejected + 6), 40);
                // The short delay lets the pass act after its last refusal, so the row still being
                // there shows it was kept, not merely not yet deleted.
                await Task.Delay(500);
                Assert.Equal(1, sold.CountDocuments(FilterDefinition<MarkSoldSerialModel>.Empty));
            }
            finally
            {
                _service.Cloud.Change(d => d.RejectPostings = false);
                // Removing the row stops a later test's pass from pushing it once postings are
                // accepted again.
                sold.DeleteMany(FilterDefinition<MarkSoldSerialModel>.Empty);
            }
        }

        [Fact]
        public async Task A_row_still_being_posted_is_not_posted_again_by_the_next_pass()
        {
            const string Epc = "E28011700000020A1B2C7101";
            var sold = _service.Db.GetCollection<MarkSoldSerialModel>("a_sold_serial");
            int rejected = _service.Cloud.Read(d => d.RejectedPostings);
            _service.Cloud.Change(d => d.RejectPostings = true);
            try
            {
                // An EPC the cloud does not know, so no cloud serial changes.
                sold.InsertOne(new MarkSoldSerialModel { Epc = Epc, ItemMasterCode = "SKU-7101", Qty = 1, PosId = "1", CreatedDate = DateTime.Now });
                // Two starts in a row run a second pass while the first is still retrying the same
                // row.
                await StartSync();
                await StartSync();

                // Refused twice, then taken on a retry while the second pass waits.
                await _service.WaitFor(() => Task.FromResult(_service.Cloud.Read(d => d.RejectedPostings) >= rejected + 2));
            }
            finally
            {
                // Accepting postings again lets the pending retry succeed and delete the local
                // row.
                _service.Cloud.Change(d => d.RejectPostings = false);
            }

            await _service.WaitFor(() => Task.FromResult(sold.CountDocuments(x => x.Epc == Epc) == 0));
            // Waiting 3.5 s, longer than one 3 s retry gap, gives any duplicate post from the
            // second pass time to arrive before the postings are counted.
            await Task.Delay(3500);
            Assert.Single(_service.Cloud.GetMarkSoldPostings(), p => p.Epc == Epc);
        }

        [Fact]
        public async Task Serials_of_a_failed_fetch_are_asked_for_again_on_the_next_pass()
        {
            var before = await Status();
            _service.Cloud.Change(d => d.FailSerialFetch = true);
            try
            {
                _service.Cloud.AddSerial(new CloudSerial { Epc = "E28011700000020A1B2C7201", ItemMasterCode = "SKU-7201", WarehouseCode = "WH01", ItemBrandId = 1, BinId = 101, IsReceived = true, UpdatedDate = CloudNow() });
                await StartSync();

                // The page and its 5 retries fail.
                await _service.WaitFor(async () => (await Status()).FailedSync > before.FailedSync, 30);
            }
            finally
            {
                _service.Cloud.Change(d => d.FailSerialFetch = false);
            }

            // With fetching restored, the next pass must bring in the serial added during the
            // failed pass. That shows the failed page was not counted as synced.
            await StartSync();
            await _service.WaitFor(() => Task.FromResult(Local("E28011700000020A1B2C7201") != null));
        }

        [Fact]
        public async Task No_serials_found_is_not_retried_and_counts_as_a_failed_sync()
        {
            // Bins one by one, pages of 2: bin 501's page holds both its changes and is full, and
            // the last id is in bin 502, so the next page of bin 501 is asked for and is empty.
            _service.Cloud.Change(d =>
            {
                d.Settings.BinBatchSize = 1;
                d.Settings.SerialSyncBatch = 2;
            });
            foreach (var (epc, bin) in new[] { ("E28011700000020A1B2C7501", 501L), ("E28011700000020A1B2C7502", 501L), ("E28011700000020A1B2C7503", 502L) })
            {
                _service.Cloud.AddSerial(new CloudSerial { Epc = epc, ItemMasterCode = "SKU-7500", WarehouseCode = "WH01", ItemBrandId = 1, BinId = bin, IsReceived = true, UpdatedDate = CloudNow() });
            }
            try
            {
                var before = await Status();
                await StartSync();

                // Retried, the empty page would take 5 x 3 s before it counts.
                await _service.WaitFor(async () => (await Status()).FailedSync > before.FailedSync, 10);
            }
            finally
            {
                // Restored so later tests fetch all bins together in pages of 100.
                _service.Cloud.Change(d =>
                {
                    d.Settings.BinBatchSize = 10;
                    d.Settings.SerialSyncBatch = 100;
                });
            }
        }
    }
}
