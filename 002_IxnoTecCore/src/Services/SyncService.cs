/*
 * Runs a background loop that, each interval in which the configured host passes a connectivity
 * check, starts a sync pass between a cloud API and a local MongoDB database. A one-permit
 * semaphore keeps passes from overlapping. Each pass first pulls middleware settings and saves
 * them. It then posts locally stored sold-serial and anti-theft rows and deletes those the cloud
 * accepted. Next it pulls item serials page by page for each group of bins into "a_item_serial": a
 * full pass drops and refills it with an id cursor, and an incremental pass upserts by Epc with a
 * timestamp cursor starting at LastSync. It then sends LastSync back to the cloud, while shared
 * counters feed the status query and progress messages go to every SignalR client.
 */
using IxnoTec.Core.Extensions;
using System.Text.Json;
using MongoDB.Driver;
using Polly;
using JsonDataClass;
using JsonDataClass.Sync;
using System.Net.NetworkInformation;
using IxnoTec.Core.Helpers;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Options;
using IxnoTec.Core.Models;
using IxnoTec.Core.Hubs;
using JsonDataClass.Mongo;

namespace IxnoTec.Core.Services
{
    public class SyncService
    {
        /// <summary>
        /// StartSync cancels the previous source before replacing it, which ends the older loop at
        /// its next delay.
        /// </summary>
        private CancellationTokenSource ts;
        private readonly ApiService _apiService;
        private readonly SettingsService _settingsService;
        private readonly LogService _logService;
        private readonly IMongoDatabase _database;
        private readonly IHubContext<ServiceHub> _hubContext;
        /// <summary>
        /// Sync timestamps are converted into this zone before they are compared with the cloud's
        /// value or used as the start of a serial query.
        /// </summary>
        private readonly TimeZoneInfo tz;
        private readonly ServerConfig _serverConfig;
        /// <summary>
        /// Local time at which the latest serial pass began; shown by the status query and also
        /// used as the fallback LastSync in the page-failure branch.
        /// </summary>
        private DateTime? _lastSyncDate;
        /// <summary>
        /// Counters read by CheckSyncServiceStatus: passes since start, passes today and failed
        /// serial page requests today; the last two are cleared by CheckTimeReset when the date
        /// changes.
        /// </summary>
        private double _totalSync;
        private double _todayTotalSync;
        private double _totalFailedSync;
        /// <summary>
        /// Day of the last counter reset; Initialize seeds it so the first day's passes are not
        /// cleared by CheckTimeReset.
        /// </summary>
        private DateTime _currentDay;
        /// <summary>
        /// A single permit, so a pass started by the loop while an earlier one still runs waits for
        /// it instead of running alongside.
        /// </summary>
        private SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public SyncService(ApiService apiService, SettingsService settingsService, IMongoDatabase database, IHubContext<ServiceHub> hubContext, LogService logService, IOptions<ServerConfig> serverConfig)
        {
            // "Singapore Standard Time" is a Windows time zone id; FindSystemTimeZoneById throws
            // TimeZoneNotFoundException on a host with no zone under this id, so construction
            // fails there.
            tz = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
            _apiService = apiService;
            _settingsService = settingsService;
            _serverConfig = serverConfig.Value;
            _database = database;
            _hubContext = hubContext;
            _logService = logService;
        }

        /// <summary>
        /// The day must be set before the loop starts, since CheckTimeReset compares against it on
        /// the first pass.
        /// </summary>
        public async Task Initialize()
        {
            _currentDay = DateTime.Now;
            await StartSync();
        }

        /// <summary>
        /// Being async void, it is not awaited by the loop, whose delay starts as soon as this pass
        /// first yields; the try block logs failures inside the pass so they do not reach the
        /// caller.
        /// </summary>
        private async void PerformServerSync()
        {
            // Waits while an earlier pass is still running; the permit is released in finally even
            // when the pass fails.
            await semaphore.WaitAsync();
            try
            {
                // Both counters rise before any request, so a pass that later fails is still
                // counted; CheckTimeReset runs between them so the daily count of a new day starts
                // at 1 with this pass.
                _totalSync++;
                CheckTimeReset();
                _todayTotalSync++;
                // Polly retries up to five more times, three seconds apart, on
                // HttpRequestException or an unsuccessful response; a response still unsuccessful
                // is returned and skipped below, while a final HttpRequestException ends the pass
                // in the outer catch.
                var settingsResp = await Policy
                   .Handle<HttpRequestException>()
                   .OrResult<JsonReaderSettingsResponseV2>(r => !r.Success)
                   .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(3))
                   .ExecuteAsync(async () =>
                   {
                       return await _apiService.GetMiddlewareSettings(_settingsService.AppSettings.GetMiddlewareSettingsApi);
                   });
                if (settingsResp.Success == true)
                {
                    // Cloud values replace the local ones each pass; SyncInterval takes effect at
                    // the loop's next delay, as the current delay may already have started with
                    // the old value.
                    _settingsService.AppSettings.SyncInterval = settingsResp.CloudSyncTime;
                    _settingsService.AppSettings.ReaderSyncInterval = settingsResp.ReaderSyncTime;
                    _settingsService.AppSettings.BatchSize = settingsResp.SerialSyncBatch;
                    _settingsService.AppSettings.MarkSoldBatchSize = settingsResp.MarkSoldSyncBatch;
                    _settingsService.AppSettings.EnableSerialSync = settingsResp.EnableSerialSync;
                    _settingsService.AppSettings.EnableMarkSoldSync = settingsResp.EnableMarkSoldSync;
                    _settingsService.AppSettings.EnableReaderStatusSync = settingsResp.EnableReaderStatusSync;
                    _settingsService.AppSettings.EnableBrandSync = settingsResp.EnableBrandSync;
                    _settingsService.AppSettings.EnableCloudQuery = settingsResp.EnableCloudQuery;
                    // AlwaysFullSync follows the cloud flag, but is forced back on below when
                    // there is no LastSync.
                    _settingsService.AppSettings.AlwaysFullSync = settingsResp.EnableFullSync;

                    if (_settingsService.AppSettings.LastSync != null)
                    {
                        // The two comparisons together mean the cloud sync time differs from the
                        // stored LastSync seen in the configured zone; then the cloud's value is
                        // taken, otherwise the stored value is kept but rewritten in that zone.
                        if (settingsResp.SyncTime < TimeZoneInfo.ConvertTime(_settingsService.AppSettings.LastSync.Value, tz)
                            || settingsResp.SyncTime > TimeZoneInfo.ConvertTime(_settingsService.AppSettings.LastSync.Value, tz))
                        {
                            _settingsService.AppSettings.LastSync = settingsResp.SyncTime;
                        }
                        else
                        {
                            _settingsService.AppSettings.LastSync = TimeZoneInfo.ConvertTime(_settingsService.AppSettings.LastSync.Value, tz);
                        }
                    }
                    else
                    {
                        // Without a LastSync there is no start point for an incremental query, so
                        // this pass falls back to a full sync.
                        _settingsService.AppSettings.AlwaysFullSync = true;
                    }

                    _settingsService.AppSettings.GetSerialBySyncDateApi = settingsResp.GetSerialBySyncDateApi;
                    _settingsService.AppSettings.GetSerialCountApi = settingsResp.GetSerialCountApi;
                    _settingsService.AppSettings.UpdateMarkSoldSyncApi = settingsResp.UpdateMarkSoldSyncApi;
                    _settingsService.AppSettings.UpdateMiddlewareSettingsApi = settingsResp.UpdateMiddlewareSettingsApi;
                    _settingsService.AppSettings.BinBatchSize = settingsResp.BinBatchSize;
                    // Saves the new settings before any data work, so they persist even if the
                    // rest of the pass fails.
                    await _settingsService.WriteAsync();
                }

                if (_settingsService.AppSettings.EnableMarkSoldSync == true)
                {
                    // Awaited inside the semaphore, so the next pass does not read and post the
                    // same rows while these are still being posted.
                    await GetPendingData();
                }

                if (_settingsService.AppSettings.EnableSerialSync == true)
                {
                    DateTime? syncTime = null;

                    Log("Getting data from cloud...");

                    // A full sync rebuilds the local serial store; syncTime stays null so the
                    // count and page requests are not limited by date.
                    if (_settingsService.AppSettings.AlwaysFullSync == true)
                    {
                        _database.DropCollection("a_item_serial");
                        var serialCollection = _database.GetCollection<SerialModel>("a_item_serial");
                        var index = Builders<SerialModel>.IndexKeys.Ascending(x => x.Epc);
                        // The unique Epc index makes a second insert of the same Epc fail; with
                        // unordered bulk writes the other inserts of that page still go in and the
                        // error surfaces as an exception caught below.
                        serialCollection.Indexes.CreateOne(new CreateIndexModel<SerialModel>(index, new CreateIndexOptions { Unique = true }));
                        _lastSyncDate = DateTime.Now;
                    }
                    else
                    {
                        // An incremental sync asks only for serials changed since LastSync,
                        // expressed in the configured zone.
                        syncTime = _settingsService.AppSettings.LastSync;
                        if(syncTime != null)
                            syncTime = TimeZoneInfo.ConvertTime(syncTime.Value, tz);
                        _lastSyncDate = DateTime.Now;
                    }

                    // The count response supplies the bin ids to walk, the EndId that marks the
                    // last serial and the brand and warehouse lists; if it stays unsuccessful
                    // after retries, no serial is fetched and LastSync is not changed.
                    var resp = await Policy
                   .Handle<HttpRequestException>()
                   .OrResult<JsonSerialCountResponse>(r => !r.Success)
                   .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(3))
                   .ExecuteAsync(async () =>
                   {
                       return await _apiService.GetItemSerialsTotalCount(_settingsService.AppSettings.GetSerialCountApi, syncTime);
                   });

                    if (resp.Success && resp.ItemBrandIds != null && resp.WarehouseList != null)
                    {
                        // The HashSets drop duplicate brand ids and warehouse codes before they
                        // are stored.
                        var brands = new HashSet<int>(resp.ItemBrandIds);
                        var warehouses = new HashSet<string>(resp.WarehouseList);
                        _settingsService.AppSettings.BrandIds = brands.ToList();
                        _settingsService.AppSettings.WarehouseList = warehouses.ToList();
                        await _settingsService.WriteAsync();
                    }

                    if (resp.Success)
                    {
                        // Incremental cursors: lastBatchTimestamp holds the newest UpdatedDate
                        // seen in the current bin group and batchLastId an ItemSerialId; both go
                        // with each page request and are reset after each group.
                        DateTime? lastBatchTimestamp = null;
                        // Set when a bin group could not be fetched or written in full.
                        bool serialsMissed = false;
                        int batchsize = _settingsService.AppSettings.BatchSize;
                        // The full path pages by this id alone, passing the highest ItemSerialId
                        // of the previous page with each request.
                        long batchLastId = 0;
                        List<SerialModel> mongoData = new List<SerialModel>();
                        var serialCollection = _database.GetCollection<SerialModel>("a_item_serial");
                        // Each group yielded by Batch for BinBatchSize is paged to its end before
                        // the next group starts.
                        foreach (var bins in resp.BinIds.Batch(_settingsService.AppSettings.BinBatchSize))
                        {
                            while (true)
                            {
                                // These two messages are answers, not transient errors, so they
                                // are not retried; they reach the failure branch, where only "No
                                // serials found to sync" counts as a normal end of the group.
                                var serialresp = await Policy
                                   .Handle<HttpRequestException>()
                                   .OrResult<JsonSerialSoldInfoResponse>(r => !r.Success && r.Message != "No serials found to sync" && r.Message != "Sync is disabled")
                                   .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(3))
                                   .ExecuteAsync(async () =>
                                   {
                                       return await _apiService.GetItemSerialsBySyncDate(_settingsService.AppSettings.GetSerialBySyncDateApi, syncTime, batchsize, lastBatchTimestamp, bins, _settingsService.AppSettings.AlwaysFullSync, batchLastId);
                                   });

                                if (serialresp.Success)
                                {
                                    // Sold serials get the current local time as UpdatedDate and
                                    // unsold ones null; the full path stores this as is, while the
                                    // incremental upsert always sets the current time.
                                    mongoData = serialresp.Serials.Select(serial => new SerialModel
                                    {
                                        Epc = serial.Epc,
                                        ItemMasterCode = serial.ItemMasterCode,
                                        ItemUomCode = serial.ItemUomCode,
                                        WarehouseCode = serial.WarehouseCode,
                                        IsReceived = serial.IsReceived,
                                        IsSold = serial.IsSold,
                                        UpdatedDate = serial.IsSold == false ? null : new DateTimeOffset(DateTime.Now),
                                        Description = serial.Description
                                    }).ToList();

                                    try
                                    {
                                        List<WriteModel<SerialModel>> bulkOps = new List<WriteModel<SerialModel>>();

                                        // Plain inserts suffice because the collection was dropped
                                        // at the start of this pass.
                                        if (_settingsService.AppSettings.AlwaysFullSync == true)
                                        {
                                            bulkOps = mongoData.Select(x => new InsertOneModel<SerialModel>(x)).Cast<WriteModel<SerialModel>>().ToList();
                                            batchLastId = serialresp.Serials.Max(x => x.ItemSerialId);
                                            if (bulkOps.Any())
                                            {
                                                await serialCollection.BulkWriteAsync(bulkOps, new BulkWriteOptions { IsOrdered = false });
                                            }

                                            // LastSync only moves forward here, to the newest
                                            // UpdatedDate on the page, so after the full pass it
                                            // holds the latest change time among the pages
                                            // written.
                                            if (_settingsService.AppSettings.LastSync == null || serialresp.Serials.Max(x => x.UpdatedDate) > _settingsService.AppSettings.LastSync)
                                            {
                                                _settingsService.AppSettings.LastSync = serialresp.Serials.Max(x => x.UpdatedDate);
                                            }

                                            // A page shorter than the batch size, or one reaching
                                            // the count's EndId, is the group's last: with
                                            // BatchSize 500, a page of 320 serials ends it.
                                            if (batchLastId == resp.EndId || serialresp.Serials.Count < batchsize)
                                                break;
                                        }
                                        else
                                        {
                                            // Each serial becomes an upsert keyed on Epc, so
                                            // existing rows are updated in place and new Epcs
                                            // inserted.
                                            foreach (var item in mongoData)
                                            {
                                                var filter = Builders<SerialModel>.Filter.Eq(x => x.Epc, item.Epc);

                                                var update = Builders<SerialModel>.Update
                                                    .Set(x => x.ItemMasterCode, item.ItemMasterCode)
                                                    .Set(x => x.Description, item.Description)
                                                    .Set(x => x.ItemUomCode, item.ItemUomCode)
                                                    .Set(x => x.WarehouseCode, item.WarehouseCode)
                                                    .Set(x => x.IsReceived, item.IsReceived)
                                                    .Set(x => x.IsSold, item.IsSold)
                                                    .Set(x => x.UpdatedDate, new DateTimeOffset(DateTime.Now));

                                                var upsertModel = new UpdateOneModel<SerialModel>(filter, update) { IsUpsert = true };

                                                bulkOps.Add(upsertModel);
                                            }

                                            if (bulkOps.Any())
                                            {
                                                await serialCollection.BulkWriteAsync(bulkOps, new BulkWriteOptions { IsOrdered = false });
                                            }

                                            batchLastId = serialresp.Serials.Max(x => x.ItemSerialId);
                                            var max = serialresp.Serials.Max(x => x.UpdatedDate);
                                            // On a group's first page lastBatchTimestamp is null
                                            // and the lifted comparison is false, so the id is
                                            // kept. Example: page 1 ends at 10:00 with id 120,
                                            // kept; page 2 reaches 10:05, so the id resets to 0
                                            // and the next request starts at 10:05; page 3 still
                                            // ends at 10:05 with id 480, so it stays to step
                                            // through rows sharing that time.
                                            if (max > lastBatchTimestamp)
                                            {
                                                batchLastId = 0;
                                            }
                                            lastBatchTimestamp = serialresp.Serials.Max(x => x.UpdatedDate);

                                            // LastSync is set only when a group completes, to its
                                            // last page's newest timestamp; each completed group
                                            // overwrites the value left by the one before.
                                            if (batchLastId == resp.EndId || serialresp.Serials.Count < batchsize)
                                            {
                                                _settingsService.AppSettings.LastSync = lastBatchTimestamp;
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A write error is logged. A full sync has already moved
                                        // its cursor and goes on with the next page; an incremental
                                        // one ends this bin group, which is asked for again on a
                                        // later pass.
                                        _logService.LogSyncError("PerformServerSync", ex);
                                        if (_settingsService.AppSettings.AlwaysFullSync != true)
                                        {
                                            serialsMissed = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Counts a page request still unsuccessful after retries,
                                    // empty-page answers included; CheckTimeReset clears it each
                                    // new day.
                                    _totalFailedSync++;
                                    _logService.LogSync("PerformServerSync", $"Message: {serialresp.Message}, StartId: {resp.StartId}, EndId: {resp.EndId}, Brands: {string.Join(", ", resp.ItemBrandIds ?? new List<int>())}, LastBatchTimestamp: {lastBatchTimestamp}");
                                    if (serialresp.Message != null)
                                        Log(serialresp.Message);
                                    // An empty page ends the group and LastSync falls back to the
                                    // local time recorded when this pass began. Any other failure
                                    // leaves serials unfetched: LastSync goes back below.
                                    _settingsService.AppSettings.LastSync = _lastSyncDate;
                                    serialsMissed |= serialresp.Message != "No serials found to sync";
                                    break;
                                }

                                Log("Serial sync in progress...");
                            }
                            // Cursors belong to one group, so the next bin group starts from its
                            // first page.
                            batchLastId = 0;
                            lastBatchTimestamp = null;
                        }

                        // A pass that missed serials keeps LastSync where it began (null after a
                        // full sync, which forces the next one to be full), so they are asked for
                        // again.
                        if (serialsMissed)
                        {
                            _settingsService.AppSettings.LastSync = syncTime;
                        }

                        // LastSync is still null after a full sync that stored no serial; the
                        // cloud then keeps its sync time.
                        if (_settingsService.AppSettings.LastSync != null)
                        {
                            // Sends LastSync to the cloud once per pass; this call is outside the
                            // retry policy, and an exception from it ends the pass in the outer
                            // catch before the settings are written.
                            await _apiService.UpdateMiddlewareSettings(_settingsService.AppSettings.LastSync.Value);
                        }
                        // Saves LastSync, brand and warehouse lists and other changes made during
                        // the serial pass.
                        await _settingsService.WriteAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                _logService.LogSyncError("PerformServerSync", ex);
            }
            finally
            {
                semaphore.Release();
            }
            // Runs whether the pass succeeded or failed; the time shown adds SyncInterval seconds
            // to the end of the pass, while the loop's delay began when the pass started.
            Log("Sync completed. Next auto sync will start at " + DateTime.Now.AddSeconds(_settingsService.AppSettings.SyncInterval).ToString("dd/MM/yyyy hh:mm:ss"));
        }

        /// <summary>
        /// Posts the rows stored locally in batches and removes those the cloud accepted. Any
        /// exception, including a final HttpRequestException from the retries, stops both uploads
        /// and is logged.
        /// </summary>
        private async Task GetPendingData()
        {
            try
            {
                Log("Checking pending local data...");
                int batchSize = _settingsService.AppSettings.MarkSoldBatchSize;
                var startTime = DateTime.Now;

                
                var collection = _database.GetCollection<MarkSoldSerialModel>("a_sold_serial");
                // Whole collections are read into memory; rows added after these reads wait for
                // the next pass.
                var pendingData = collection.AsQueryable().ToList();

                var antiTheftCollection = _database.GetCollection<AntiTheftLogModel>("a_anti_theft_log");
                var pendingAntiTheftLogs = antiTheftCollection.AsQueryable().ToList();

                if ((pendingData != null && pendingData.Count > 0) || (pendingAntiTheftLogs != null && pendingAntiTheftLogs.Count > 0))
                {
                    Log($"Posting data to cloud...");

                    if (pendingData != null && pendingData.Count > 0)
                    {
                        // The batch count is the row count over MarkSoldBatchSize rounded up, at
                        // least one: 2,350 rows at 1,000 give batches of 1,000, 1,000 and 350. A
                        // MarkSoldBatchSize of 0 makes the decimal division throw, so the catch
                        // below logs it and nothing is posted.
                        var segment = (int)(Math.Ceiling((decimal)pendingData.Count / batchSize) <= 1 ? 1 : Math.Ceiling((decimal)pendingData.Count / batchSize));
                       
                        for (int i = 0; i < segment; i++)
                        {
                            // Create the batch using LINQ
                            var batch = i > 0
                                       ? pendingData.Skip(i * batchSize).Take(batchSize).ToList()
                                       : pendingData.Take(batchSize).ToList();

                            // The whole batch is serialised into the integration log before
                            // posting, and the response after it.
                            _logService.LogIntegration("GetPendingData", $"Posting batch {i + 1} of {segment} for sold serials: {System.Text.Json.JsonSerializer.Serialize(batch)}", true);

                            var postResp = await Policy
                               .Handle<HttpRequestException>()
                               .OrResult<JsonPostingResponse>(r => !r.Success)
                               .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(3))
                               .ExecuteAsync(async () =>
                               {
                                   return await _apiService.UpdateItemSerialsMySql(_settingsService.AppSettings.UpdateMarkSoldSyncApi, batch);
                               });

                            _logService.LogIntegration("GetPendingData", "Response: " + System.Text.Json.JsonSerializer.Serialize(postResp), false);

                            // Rows are deleted only after a successful post, so a batch that
                            // failed is posted again on a later pass.
                            if (postResp.Success)
                            {
                                collection.DeleteMany(
                                        Builders<MarkSoldSerialModel>.Filter.And(
                                            Builders<MarkSoldSerialModel>.Filter.In(x => x.ItemMasterCode, batch.Select(b => b.ItemMasterCode)),
                                            Builders<MarkSoldSerialModel>.Filter.In(x => x.CreatedDate, batch.Select(b => b.CreatedDate))
                                        )
                                    );

                                var percentage = (((float)i + 1) / segment * 100).ToString("0.00");
                            }
                        }
                    }

                    if (pendingAntiTheftLogs != null && pendingAntiTheftLogs.Count > 0)
                    {
                        // Anti-theft logs use a fixed batch of 1,000 rather than a setting,
                        // rounded up the same way with at least one batch.
                        var segment = (int)(Math.Ceiling((decimal)pendingAntiTheftLogs.Count / 1000) <= 1 ? 1 : Math.Ceiling((decimal)pendingAntiTheftLogs.Count / 1000));

                        for (int i = 0; i < segment; i++)
                        {
                            // Create the batch using LINQ
                            var batch = i > 0
                                       ? pendingAntiTheftLogs.Skip(i * 1000).Take(1000).ToList()
                                       : pendingAntiTheftLogs.Take(1000).ToList();

                            _logService.LogIntegration("GetPendingDataAntiTheft", $"Posting batch {i + 1} of {segment} for anti-theft logs: {System.Text.Json.JsonSerializer.Serialize(batch)}", true);

                            var postResp = await Policy
                               .Handle<HttpRequestException>()
                               .OrResult<JsonPostingResponse>(r => !r.Success)
                               .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(3))
                               .ExecuteAsync(async () =>
                               {
                                   // Posted to the host and port from settings rather than to an
                                   // API path taken from the cloud settings.
                                   return await _apiService.UpdateAntiTheftLogMySql(_settingsService.AppSettings.ServerHost, _settingsService.AppSettings.ServerPort, batch);
                               });

                            _logService.LogIntegration("GetPendingDataAntiTheft", "Response: " + System.Text.Json.JsonSerializer.Serialize(postResp), false);

                            if (postResp.Success)
                            {
                                // Only after success are this batch's rows removed, matched by
                                // CreatedDate alone.
                                antiTheftCollection.DeleteMany(
                                        Builders<AntiTheftLogModel>.Filter.And(
                                            Builders<AntiTheftLogModel>.Filter.In(x => x.CreatedDate, batch.Select(b => b.CreatedDate))
                                        )
                                    );

                                var percentage = (((float)i + 1) / segment * 100).ToString("0.00");
                                Log($"Anti-theft local sync completion percentage: {percentage}%");
                            }
                        }
                    }
                }
                else
                {
                    Log("No pending local data...");
                }
            }
            catch (Exception ex)
            {
                // Shows the failure to connected clients and writes it to the sync error log; the
                // caller goes on to the serial sync.
                Log("Execution Error on Updating Pending Data, Error Message: " + ex.Message);
                _logService.LogSyncError("GetPendingData", ex);
            }
        }

        /// <summary>
        /// Called at the start of each pass, so the daily counters reset on the first pass of a new
        /// day rather than exactly at midnight.
        /// </summary>
        private void CheckTimeReset()
        {
            var now = DateTime.Now;
            // Only calendar dates are compared, so passes at 23:59 and 00:01 fall on different
            // days.
            if (now.Date != _currentDay.Date)
            {
                _todayTotalSync = 0;
                _totalFailedSync = 0;
                _currentDay = now;
            }
        }

        /// <summary>
        /// Marked async but awaits nothing; it returns a snapshot of the counters read without the
        /// semaphore, so it may reflect a pass in progress.
        /// </summary>
        public async Task<SyncServiceInformation> CheckSyncServiceStatus()
        {
            var data = new SyncServiceInformation();
            data.TotalSync = _totalSync;
            data.TodayTotalSync = _todayTotalSync;
            // DateTime.MinValue is returned while no serial pass has started.
            data.LastSync = _lastSyncDate.HasValue ? _lastSyncDate.Value : DateTime.MinValue;
            data.FailedSync = _totalFailedSync;
            return data;
        }

        /// <summary>
        /// Calling it again restarts the loop: the old token is cancelled and a new loop started;
        /// it returns once the loop is queued, not when the loop ends.
        /// </summary>
        public async Task StartSync()
        {
            try
            {
                if (ts != null)
                    ts.Cancel();

                ts = new CancellationTokenSource();
                var token = ts.Token;

                // The task is discarded: the loop runs on the thread pool until its token is
                // cancelled.
                _ = Task.Run(async () =>
                {
                    while (true)
                    {
                        try
                        {
                            // The configured server host is checked before each pass; on failure
                            // only a message is sent and the loop waits the full interval.
                            var hasInternet = await PingHelper.CheckForInternetConnection(10000, _serverConfig.Host, _serverConfig.Scheme);
                            if (hasInternet)
                            {
                                // Not awaited, so the pass runs on its own while this loop moves
                                // on to the delay.
                                PerformServerSync();
                            }
                            else
                            {
                                Log("No internet connection");
                            }

                            // SyncInterval is in seconds; cancelling the token during the wait
                            // throws OperationCanceledException, which the catch below turns into
                            // leaving the loop.
                            await Task.Delay(_settingsService.AppSettings.SyncInterval * 1000, token);
                            if (token.IsCancellationRequested)
                            {
                                break;
                            }
                        }
                        catch (OperationCanceledException) when (token.IsCancellationRequested)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Any other error is logged and continue skips the delay, so the next
                            // iteration, connectivity check included, starts at once.
                            _logService.LogSyncError("StartSync", ex);
                            continue;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logService.LogSyncError("StartSync", ex);
            }
        }

        /// <summary>
        /// Broadcasts a progress message on "ReceiveSyncLog" to every connected client without
        /// waiting for delivery.
        /// </summary>
        private void Log(string message)
        {
            _ = _hubContext.Clients.All.SendAsync("ReceiveSyncLog", message);
        }
    }
}
