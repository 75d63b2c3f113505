/*
 * Polls MongoDB every 300 ms for raw RFID reads belonging to each enabled POS connection in
 * PosDataHub.PosConnections. Reads whose EPC is already in a_item_serial are pushed to that POS's
 * SignalR group, and the processed raw reads are deleted. EPCs with no local record are batched
 * onto an unbounded channel. A second loop drains the channel, asks ApiService to look the EPCs up
 * in the cloud, and upserts the answers into a_item_serial. The channel is the only state the two
 * loops share.
 */
using IxnoTec.Core.Hubs;
using JsonDataClass.Mongo;
using JsonDataClass.Sync;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Hosting;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace IxnoTec.Core.Services
{
    public class PosDataService : BackgroundService
    {
        /// <summary>
        /// One unit of work for the cloud worker: EPCs not found in a_item_serial, plus the SignalR
        /// group key they were read for, which is also passed to the cloud query.
        /// </summary>
        public class CloudQueryItem
        {
            public List<string> Serials { get; set; }
            public string GroupKey { get; set; }
        }

        private readonly IHubContext<PosDataHub> _hubContext;
        private readonly IMongoDatabase _database;
        private readonly LogService _logService;
        private readonly ApiService _apiService;
        /// <summary>
        /// The polling loop writes to this queue and the cloud worker reads from it. Because it is
        /// unbounded, writes never wait and the backlog has no cap.
        /// </summary>
        private readonly Channel<CloudQueryItem> _cloudQueue = Channel.CreateUnbounded<CloudQueryItem>();

        public PosDataService(IHubContext<PosDataHub> hubContext, IMongoDatabase database, LogService logService, ApiService apiService)
        {
            _hubContext = hubContext;
            _database = database;
            _logService = logService;
            _apiService = apiService;
        }

        /// <summary>
        /// The cloud worker runs on the thread pool beside the poll loop, so slow cloud calls do
        /// not hold up local lookups and pushes.
        /// </summary>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Start cloud query worker in background
            var cloudWorker = Task.Run(() => ProcessCloudQueue(stoppingToken));

            while (!stoppingToken.IsCancellationRequested)
            {
                // A failed poll, such as a database error, is logged and the next poll goes on.
                try
                {
                    await ProcessSerials();
                }
                catch (Exception ex)
                {
                    _logService.LogError(nameof(ProcessSerials), ex);
                }
                // The 300 ms wait starts only after a poll finishes, so polls never overlap.
                await Task.Delay(300, stoppingToken);
            }

            await cloudWorker;
        }

        private async Task ProcessSerials()
        {
            // Always take a snapshot of enabled connections to avoid collection modification errors
            var activeConnections = PosDataHub.PosConnections.Where(x => x.Value.IsEnabled).ToList();

            if (activeConnections.Count > 0)
            {
                var rawcollection = _database.GetCollection<RawSerialModel>("a_rfid_raw");
                var serialcollection = _database.GetCollection<SerialModel>("a_item_serial");
                var cloudQueryList = new List<string>();

                // A single-document probe skips all per-connection queries when no raw reads are
                // waiting.
                if (rawcollection.Find(Builders<RawSerialModel>.Filter.Empty).Limit(1).Any())
                {
                    foreach (var connection in activeConnections)
                    {
                        // This picks reads whose AntennaName list contains this POS id and that
                        // arrived after the connection's StartDate. Reads made before the POS
                        // connected are therefore never sent to it.
                        var filter = Builders<RawSerialModel>.Filter.And(
                            Builders<RawSerialModel>.Filter.AnyEq(x => x.AntennaName, connection.Value.PosId.ToString()),
                            Builders<RawSerialModel>.Filter.Gt(x => x.CreatedDate, connection.Value.StartDate)
                        );

                        var scanneditems = rawcollection.Find(filter).ToList();
                        if (scanneditems != null && scanneditems.Count > 0)
                        {
                            // 1. Process all groups locally first (instant for all POSes)
                            var grouped_scanneditems = scanneditems.GroupBy(x => x.AntennaName).ToList();
                            foreach (var antennaGroup in grouped_scanneditems)
                            {
                                var serialFilter = Builders<SerialModel>.Filter.In(x => x.Epc, antennaGroup.Select(x => x.Epc));
                                var scannedItemsDetails = serialcollection.Find(serialFilter).ToList();
                                // posKey joins the group's AntennaName entries with commas; for
                                // example, a read tagged only with "7" goes to SignalR group "7".
                                var posKey = string.Join(",", antennaGroup.Key);

                                if (scannedItemsDetails.Count > 0)
                                {
                                    // Example: group EPCs A, B and C, with only A stored locally,
                                    // give cloudQueryList [B, C], and A's stored record is pushed
                                    // to the group.
                                    cloudQueryList = antennaGroup.Select(x => x.Epc).Where(x => !scannedItemsDetails.Any(s => s.Epc == x)).ToList();

                                    foreach (var item in scannedItemsDetails)
                                    {
                                        // The send task is discarded, so the loop does not wait
                                        // for clients and send failures are not observed here.
                                        // Each push is also recorded in a_signalr_log with the
                                        // EPC.
                                        _ = _hubContext.Clients.Group(posKey).SendAsync("ReceiveData", item);
                                        _logService.LogMongoSignalR("ReceiveData", "pos", connection.Value.PosId.ToString(), item.Epc);
                                    }
                                }
                                else
                                {
                                    cloudQueryList = antennaGroup.Select(x => x.Epc).ToList();
                                }

                                // Only the reads processed here are deleted: a newer read of the
                                // same EPC, for this or another POS, has a later CreatedDate and
                                // stays.
                                rawcollection.DeleteMany(Builders<RawSerialModel>.Filter.And(
                                    Builders<RawSerialModel>.Filter.In(x => x.Epc, antennaGroup.Select(x => x.Epc)),
                                    Builders<RawSerialModel>.Filter.Lte(x => x.CreatedDate, antennaGroup.Max(x => x.CreatedDate))));

                                // The log entry records how many EPCs were unknown. Writing to the
                                // unbounded channel completes without waiting for the worker.
                                if (cloudQueryList.Count > 0)
                                {
                                    _logService.LogMongoSignalR("CloudQuery", "pos", connection.Value.PosId.ToString(), cloudQueryList.Count.ToString());
                                    await _cloudQueue.Writer.WriteAsync(new CloudQueryItem { Serials = cloudQueryList, GroupKey = posKey });
                                }
                            }
                        }
                    }
                }
            }
        }

        private async Task ProcessCloudQueue(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // ReadAsync waits until an item arrives. When cancelled it throws, the catch
                    // swallows the exception, and the while check then ends the loop. Other
                    // failures are logged and the item is dropped.
                    var item = await _cloudQueue.Reader.ReadAsync(cancellationToken);

                    // Empty batches are skipped before any settings read or cloud call.
                    if (item.Serials.Count > 0)
                    {
                        var syncsettings = _database.GetCollection<AppSettings>("a_app_settings").AsQueryable().FirstOrDefault();
                        // The raw reads for this batch were already deleted, so EPCs the cloud
                        // does not return, or a failed call, leave nothing to retry until the tag
                        // is read again.
                        var serialQueryResult = await _apiService.CloudQuerySerials(item.Serials, item.GroupKey);
                        if (serialQueryResult.Success && serialQueryResult.Serials.Count > 0)
                        {
                            // Cloud results are only stored, not pushed. Clients see these items
                            // the next time their EPC is read and then found locally.
                            var items = serialQueryResult.Serials.Select(x => new JsonDataClass.Mongo.SerialModel
                            {
                                Epc = x.Epc,
                                ItemMasterCode = x.ItemMasterCode,
                                ItemUomCode = x.ItemUomCode,
                                Description = x.Description,
                                WarehouseCode = x.WarehouseCode,
                                IsReceived = x.IsReceived,
                                IsSold = x.IsSold
                            });
                            UpsertSerials(items.ToList());
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    _logService.LogError(nameof(ProcessCloudQueue), ex);
                }
            }
        }

        /// <summary>
        /// Each EPC gets one upsert: an existing a_item_serial document with that Epc is updated,
        /// otherwise a new one is created from these fields. UpdatedDate is stamped in both cases.
        /// </summary>
        private void UpsertSerials(List<JsonDataClass.Mongo.SerialModel> data)
        {
            var serialcollection = _database.GetCollection<JsonDataClass.Mongo.SerialModel>("a_item_serial");

            var bulkOps = new List<WriteModel<JsonDataClass.Mongo.SerialModel>>();

            foreach (var item in data)
            {
                var filter = Builders<JsonDataClass.Mongo.SerialModel>.Filter.Eq(x => x.Epc, item.Epc);

                var update = Builders<JsonDataClass.Mongo.SerialModel>.Update
                                .Set(x => x.ItemMasterCode, item.ItemMasterCode)
                                .Set(x => x.ItemUomCode, item.ItemUomCode)
                                .Set(x => x.WarehouseCode, item.WarehouseCode)
                                .Set(x => x.Description, item.Description)
                                .Set(x => x.IsReceived, item.IsReceived)
                                .Set(x => x.IsSold, item.IsSold)
                                .Set(x => x.Description, item.Description)
                                .Set(x => x.UpdatedDate, DateTimeOffset.Now);

                var upsertModel = new UpdateOneModel<JsonDataClass.Mongo.SerialModel>(filter, update)
                {
                    IsUpsert = true
                };

                bulkOps.Add(upsertModel);
            }

            // The guard is needed because BulkWrite requires at least one request. Without
            // ordering, one failing operation does not stop the others, and two entries for the
            // same EPC have no fixed order of application.
            if (bulkOps.Any())
            {
                // Use Unordered write for maximum performance!
                serialcollection.BulkWrite(bulkOps, new BulkWriteOptions { IsOrdered = false });
            }
        }
    }
}
