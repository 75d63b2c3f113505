/*
 * Keeps a local MongoDB store of RFID-tagged item serials in step with a point-of-sale till and a
 * cloud service. Sales and returns posted by a till are recorded in a_sold_serial and flip the
 * sold and received flags in a_item_serial. Lookups by till or by single EPC answer from local
 * records first. They ask ApiService.CloudQuerySerials about EPCs that are unknown locally or
 * still neither received nor sold. Cloud answers pass through an optional brand filter and a
 * warehouse rule for the received flag, then UpsertSerials writes them back. Each public method
 * logs through LogService and turns exceptions in its main body into a failed response with a
 * generic message.
 */
using System.Text.Json;
using MongoDB.Driver;
using JsonDataClass.Sync;
using JsonDataClass.Mongo;
using static MongoDB.Driver.Builders<JsonDataClass.Mongo.RawSerialModel>;
using static MongoDB.Driver.Builders<JsonDataClass.Mongo.SerialModel>;

namespace IxnoTec.Core.Services
{
    /// <summary>
    /// a_item_serial is the record all three public methods touch: the posting path updates its
    /// flags directly, and the two lookups read it and write cloud answers into it through
    /// UpsertSerials.
    /// </summary>
    public class PosService
    {
        /// <summary>
        /// Collections are fetched from this database by name on every call rather than held in
        /// fields.
        /// </summary>
        private readonly IMongoDatabase _database;
        private readonly ApiService _apiService;
        private readonly LogService _logService;
        /// <summary>
        /// AppSettings is read again at each use, so EnableBrandSync, BrandIds and WarehouseList
        /// are taken as they are at the moment each filter runs.
        /// </summary>
        private readonly SettingsService _settingsService;

        public PosService(IMongoDatabase database, ApiService apiService, LogService logService, SettingsService settingsService)
        {
            _database = database;
            _apiService = apiService;
            _logService = logService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Records a batch of sales or returns from a till. The post needs at least one serial, a
        /// PosId, every Qty equal to 1 (sale) or -1 (return), and a SalesDate other than
        /// DateTime.MinValue. Otherwise nothing is written and a message names the problem. The
        /// body contains no await, so all database work finishes before the returned task
        /// completes.
        /// </summary>
        public async Task<JsonPostingResponse> UpdateItemSerials(JsonPosting postBody)
        {
            JsonPostingResponse response = new JsonPostingResponse();
            try
            {
                // Logged before validation, so rejected posts also leave a trace under the till's
                // PosId.
                _logService.LogMongo("UpdateItemSerials", "jpos", postBody.PosId, $"Incoming Post: { JsonSerializer.Serialize(postBody) }");
                // An empty PosId gets the same "Serials field is empty" message as an empty serial
                // list.
                if (postBody.Serials.Count > 0 && !string.IsNullOrEmpty(postBody.PosId))
                {
                    List<MongoDB.Driver.WriteModel<MarkSoldSerialModel>> soldSerialBulkOps = new List<MongoDB.Driver.WriteModel<MarkSoldSerialModel>>();
                    List<MongoDB.Driver.WriteModel<SerialModel>> serialBulkOps = new List<MongoDB.Driver.WriteModel<SerialModel>>();
                    var soldSerialCollection = _database.GetCollection<MarkSoldSerialModel>("a_sold_serial");
                    var serialCollection = _database.GetCollection<SerialModel>("a_item_serial");
                    // Validation is all-or-nothing: a single line with Qty 0 or 2 rejects the
                    // whole batch, so this method never records part of a post.
                    if (postBody.Serials.All(x => x.Qty == 1 || x.Qty == -1) && postBody.SalesDate != DateTime.MinValue)
                    {
                        // Lines whose ItemWithEpc is not 1 are skipped without a record or an
                        // error, and the call still reports success.
                        foreach (var item in postBody.Serials.Where(x => x.ItemWithEpc == 1))
                        {
                            // A line with an EPC gets both a sold-record insert and a flag update
                            // on its serial; a line without one gets only the sold record, since
                            // there is no key to find a serial by.
                            if (!string.IsNullOrEmpty(item.Epc))
                            {
                                MarkSoldSerialModel soldSerial = new MarkSoldSerialModel
                                {
                                    Epc = item.Epc,
                                    ItemMasterCode = item.ItemMasterCode,
                                    Remark = postBody.Remark,
                                    CreatedDate = postBody.SalesDate,
                                    Qty = item.Qty,
                                    PosId = postBody.PosId
                                };
                                soldSerialBulkOps.Add(new MongoDB.Driver.InsertOneModel<MarkSoldSerialModel>(soldSerial));
                                var filter = MongoDB.Driver.Builders<SerialModel>.Filter.Eq(x => x.Epc, item.Epc);
                                // Qty 1 marks the serial sold and not received; Qty -1 reverses
                                // both, giving IsSold false and IsReceived true, so a returned
                                // item reads as back in stock.
                                var update = MongoDB.Driver.Builders<SerialModel>.Update.Set(x => x.IsSold, item.Qty == 1 ? true : false)
                                                                                        .Set(x => x.UpdatedDate, new DateTimeOffset(DateTime.Now))
                                                                                        .Set(x => x.IsReceived, item.Qty == 1 ? false : true);
                                // This is not an upsert: an EPC missing from a_item_serial matches
                                // nothing and no serial document is created, though its sold
                                // record is still inserted. At most one document per EPC is
                                // changed.
                                var updateOneModel = new MongoDB.Driver.UpdateOneModel<SerialModel>(filter, update);
                                serialBulkOps.Add(updateOneModel);

                            }
                            else
                            {
                                MarkSoldSerialModel soldSerial = new MarkSoldSerialModel
                                {
                                    Epc = item.Epc,
                                    ItemMasterCode = item.ItemMasterCode,
                                    Remark = postBody.Remark,
                                    CreatedDate = postBody.SalesDate,
                                    Qty = item.Qty,
                                    PosId = postBody.PosId
                                };
                                soldSerialBulkOps.Add(new MongoDB.Driver.InsertOneModel<MarkSoldSerialModel>(soldSerial));
                            }
                        } 
                        // The count checks skip empty batches, which the driver rejects. Sold
                        // records are written before the serial updates, so if the second write
                        // throws, the sold records stay and the caller still gets the failure
                        // message.
                        if(soldSerialBulkOps.Count > 0)
                            soldSerialCollection.BulkWrite(soldSerialBulkOps);

                        if(serialBulkOps.Count > 0)
                            serialCollection.BulkWrite(serialBulkOps);

                        // Success means only that the writes did not throw; skipped lines and EPCs
                        // with no matching serial are not reported back.
                        response.Success = true;
                        response.Message = "Successfully updated!";
                    }
                    else
                    {
                        // When both the date and the quantity rules fail, the sales-date message
                        // is the one returned.
                        if(postBody.SalesDate == DateTime.MinValue)
                        {
                            response.Success = false;
                            response.Message = "Please check serials sale date";
                        }
                        else 
                        {
                            response.Success = false;
                            response.Message = "Please check serials qty field. (1 for sale / -1 for return)";
                        }
                        
                    }
                }
                else
                {
                    response.Success = false;
                    response.Message = "Serials field is empty";
                }
            }
            catch(Exception ex)
            {
                // The exception detail goes only to the log; the caller sees a generic message.
                response.Success = false;
                response.Message = "Please contact administrator";
                _logService.LogMongoException("UpdateItemSerials", "jpos", ex);
            }
            // Runs outside the try, so the outgoing response is logged for validation failures and
            // caught exceptions alike.
            _logService.LogMongo("UpdateItemSerials", "jpos", postBody.PosId, $"Outgoing Response: { JsonSerializer.Serialize(response) }");
            return response;
        }
        /// <summary>
        /// Builds the list of items a till's antenna has just read. It finds the reader configured
        /// for the till and collects raw reads from the last BufferTime seconds. It answers from
        /// a_item_serial where it can and refreshes from the cloud the EPCs it does not know or
        /// that are neither received nor sold. Finally it deletes the raw reads it has consumed.
        /// </summary>
        public async Task<JsonSerialInfoResponse> GetEpcInformationsByPos(string posId)
        {
            JsonSerialInfoResponse resp = new JsonSerialInfoResponse();
            try
            {
                _logService.LogMongo("GetEpcInformationsByPos", "jpos", posId, $"Incoming Request: PosId {{ {posId} }}");
                if (!string.IsNullOrEmpty(posId))
                {
                    var rawcollection = _database.GetCollection<RawSerialModel>("a_rfid_raw");
                    var readercollection = _database.GetCollection<ReaderModel>("a_rfid_reader");
                    var serialcollection = _database.GetCollection<SerialModel>("a_item_serial");
                    // AnyEq matches when the reader's AntennaName array contains posId, so one
                    // reader document can list several tills. If more than one reader lists the
                    // same till, only the first found is used.
                    var readerFilter = MongoDB.Driver.Builders<ReaderModel>.Filter.AnyEq(x => x.AntennaName, posId);
                    var reader = readercollection.Find(readerFilter).FirstOrDefault();
                    if(reader != null)
                    {
                        // BufferTime is in seconds: with BufferTime 5 and a request at 10:00:05,
                        // reads created at 10:00:00 or later count. A BufferTime of 0 keeps only
                        // reads stamped at or after this instant.
                        var cutoffTime = DateTime.Now.AddSeconds(- reader.BufferTime);
                        var filter = MongoDB.Driver.Builders<RawSerialModel>.Filter.And
                        (
                            MongoDB.Driver.Builders<RawSerialModel>.Filter.AnyEq(x => x.AntennaName, posId),
                            MongoDB.Driver.Builders<RawSerialModel>.Filter.Gte(x => x.CreatedDate, cutoffTime)
                        );
                        // Each raw read is its own document, so an EPC read several times appears
                        // several times in this list.
                        List<RawSerialModel> rawscannedserials = rawcollection.Find(filter).ToList();
                        if(rawscannedserials != null && rawscannedserials.Count > 0 && reader != null)
                        {
                            // One query covers all read EPCs; repeated EPCs in the list do not
                            // repeat results, since each serial document matches once.
                            var serialFilter = MongoDB.Driver.Builders<SerialModel>.Filter.In(x => x.Epc, rawscannedserials.Select(x => x.Epc));
                            List<SerialModel> existingserials = serialcollection.Find(serialFilter).ToList();
                            // If at least one read EPC is known locally, local data answers first
                            // and the cloud is asked only about the rest; otherwise every read EPC
                            // goes to the cloud in the else branch.
                            if(existingserials.Count > 0)
                            {
                                // Local flags are returned as stored; serials already received or
                                // sold are not checked against the cloud.
                                resp.Serials = existingserials.Select(x => new JsonSerialInfo
                                        {
                                            Epc = x.Epc,
                                            ItemMasterCode = x.ItemMasterCode,
                                            ItemUomCode = x.ItemUomCode,
                                            IsReceived = x.IsReceived,
                                            IsSold = x.IsSold
                                        }).ToList();

                                // Raw reads with no local record; only these go to the first cloud
                                // query, and an unknown EPC read several times is sent several
                                // times.
                                var filteredserials = rawscannedserials.Where(x => !resp.Serials.Any(i => i.Epc == x.Epc)).ToList();
                                // Taken before cloud answers are appended to resp.Serials, so it
                                // holds only local records and serials just fetched for unknown
                                // EPCs are not queried a second time.
                                var notReceivedSerials = resp.Serials.Where(x => !x.IsReceived && !x.IsSold).ToList();

                                if(filteredserials.Count > 0)
                                {
                                    // ConfigureAwait(false) lets the rest of the method resume
                                    // without returning to the caller's synchronization context.
                                    JsonSerialSoldInfoResponse apiresponse = await _apiService.CloudQuerySerials(filteredserials.Select(x => x.Epc).ToList(), posId).ConfigureAwait(false);

                                    // A failed or empty cloud answer is not an error here: the
                                    // unknown EPCs are simply left out of the response.
                                    if(apiresponse.Success && apiresponse.Serials.Count > 0)
                                    {
                                        if(_settingsService.AppSettings.EnableBrandSync)
                                        {
                                            // With EnableBrandSync on, serials whose ItemBrandId
                                            // is not in BrandIds are dropped before they reach the
                                            // response or the database; with it off, every brand
                                            // passes.
                                            apiresponse.Serials = apiresponse.Serials.Where(x => _settingsService.AppSettings.BrandIds.Contains(x.ItemBrandId)).ToList();
                                        }
                                        
                                        if(apiresponse.Serials.Count > 0)
                                        {
                                            // Warehouse rule: with a non-empty WarehouseList, the
                                            // cloud's received flag is kept only for serials in a
                                            // listed warehouse and forced to false elsewhere, and
                                            // an empty list keeps the cloud value. Example: with
                                            // WarehouseList ["W1"], a serial the cloud reports
                                            // received in "W2" is stored and returned as not
                                            // received, so a later lookup refreshes it again.
                                            var serials = apiresponse.Serials.Select(serial => new SerialModel
                                            {
                                                Epc = serial.Epc,
                                                ItemMasterCode = serial.ItemMasterCode,
                                                ItemUomCode = serial.ItemUomCode,
                                                WarehouseCode = serial.WarehouseCode,
                                                IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived,
                                                IsSold = serial.IsSold,
                                                UpdatedDate = serial.IsSold ? new DateTimeOffset(DateTime.Now) : null
                                            }).ToList();
                                            // Response rows are built from the converted models,
                                            // so the caller sees the same warehouse-adjusted flags
                                            // that get stored.
                                            resp.Serials.AddRange(serials.Select(x => new JsonSerialInfo{
                                                Epc = x.Epc,
                                                ItemMasterCode = x.ItemMasterCode,
                                                ItemUomCode = x.ItemUomCode,
                                                IsReceived = x.IsReceived,
                                                IsSold = x.IsSold
                                            }).ToList());
                                            // Runs after resp is filled; if the upsert throws, the
                                            // catch replaces the response with the failure message
                                            // and the raw reads are not deleted.
                                            UpsertSerials(serials);
                                        }
                                    }
                                }
                                // Re-queries local serials that are neither received nor sold, so
                                // stock received or sold elsewhere since the last sync is picked
                                // up.
                                if(notReceivedSerials.Count > 0)
                                {
                                    JsonSerialSoldInfoResponse notReceivedResponse = await _apiService.CloudQuerySerials(notReceivedSerials.Select(x => x.Epc).ToList(), posId).ConfigureAwait(false);

                                    if(notReceivedResponse.Success && notReceivedResponse.Serials.Count > 0)
                                    {
                                        if(_settingsService.AppSettings.EnableBrandSync)
                                        {
                                            notReceivedResponse.Serials = notReceivedResponse.Serials.Where(x => _settingsService.AppSettings.BrandIds.Contains(x.ItemBrandId)).ToList();
                                        }

                                        if(notReceivedResponse.Serials.Count > 0)
                                        {
                                            foreach(var serial in notReceivedResponse.Serials)
                                            {
                                                // Rows are matched by EPC and changed in place; a
                                                // cloud serial with no matching row is not added to
                                                // the response but is still upserted below.
                                                var serialItem = resp.Serials.FirstOrDefault(x => x.Epc == serial.Epc);
                                                if(serialItem != null)
                                                {
                                                    serialItem.IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived;
                                                    serialItem.IsSold = serial.IsSold;
                                                }
                                            }

                                            var serials = notReceivedResponse.Serials.Select(serial => new SerialModel
                                            {
                                                Epc = serial.Epc,
                                                ItemMasterCode = serial.ItemMasterCode,
                                                ItemUomCode = serial.ItemUomCode,
                                                WarehouseCode = serial.WarehouseCode,
                                                IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived,
                                                IsSold = serial.IsSold,
                                                UpdatedDate = serial.IsSold ? new DateTimeOffset(DateTime.Now) : null
                                            }).ToList();
                                 
                                            UpsertSerials(serials);
                                        }
                                    }
                                }
                                // Set once local data has answered, even if either cloud query
                                // failed or returned nothing.
                                resp.Success = true;
                                // All raw reads for this till are removed, not just those inside
                                // the cutoff window, so older reads never carry into the next
                                // request; reads newer than the ones found here stay for it. This
                                // runs after the cloud calls, so if one of them throws, the reads
                                // stay for a retry.
                                rawcollection.DeleteMany(MongoDB.Driver.Builders<RawSerialModel>.Filter.And(
                                    MongoDB.Driver.Builders<RawSerialModel>.Filter.AnyEq(x => x.AntennaName, posId),
                                    MongoDB.Driver.Builders<RawSerialModel>.Filter.Lte(x => x.CreatedDate, rawscannedserials.Max(x => x.CreatedDate))));
                            }
                            else
                            {
                                // No read EPC is known locally, so all of them, repeats included,
                                // go to the cloud in one call.
                                List<string> epcs = rawscannedserials.Select(x => x.Epc).ToList();
                                JsonSerialSoldInfoResponse apiresponse = await _apiService.CloudQuerySerials(epcs, posId).ConfigureAwait(false);
                                if(apiresponse.Success && apiresponse.Serials.Count > 0)
                                {
                                    if(_settingsService.AppSettings.EnableBrandSync)
                                    {
                                        apiresponse.Serials = apiresponse.Serials.Where(x => _settingsService.AppSettings.BrandIds.Contains(x.ItemBrandId)).ToList();
                                    }

                                    if(apiresponse.Serials.Count > 0)
                                    {
                                        var serials = apiresponse.Serials.Select(serial => new SerialModel
                                        {
                                            Epc = serial.Epc,
                                            ItemMasterCode = serial.ItemMasterCode,
                                            ItemUomCode = serial.ItemUomCode,
                                            WarehouseCode = serial.WarehouseCode,
                                            IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived,
                                            IsSold = serial.IsSold,
                                            UpdatedDate = serial.IsSold ? new DateTimeOffset(DateTime.Now) : null
                                        }).ToList();
                                        resp.Serials.AddRange(serials.Select(x => new JsonSerialInfo{
                                            Epc = x.Epc,
                                            ItemMasterCode = x.ItemMasterCode,
                                            ItemUomCode = x.ItemUomCode,
                                            IsReceived = x.IsReceived,
                                            IsSold = x.IsSold
                                        }).ToList());
                                        UpsertSerials(serials);
                                        // Success on this path requires at least one serial to
                                        // survive the brand filter.
                                        resp.Success = true;
                                    }
                                    else
                                    {
                                        resp.Success = false;
                                        resp.Message = $"No valid scanned serials found for PosId: { posId }";
                                    }
                                    // Raw reads are cleared only when the cloud answered with
                                    // serials, even if the brand filter then dropped them all.
                                    // When the cloud fails or returns nothing, the reads stay
                                    // until they age out of the window. Reads newer than the ones
                                    // found here stay for the next request.
                                    rawcollection.DeleteMany(MongoDB.Driver.Builders<RawSerialModel>.Filter.And(
                                        MongoDB.Driver.Builders<RawSerialModel>.Filter.AnyEq(x => x.AntennaName, posId),
                                        MongoDB.Driver.Builders<RawSerialModel>.Filter.Lte(x => x.CreatedDate, rawscannedserials.Max(x => x.CreatedDate))));
                                }
                                else
                                {
                                    // This is the same message as when the brand filter leaves
                                    // nothing, so the two cases cannot be told apart from the
                                    // message alone.
                                    resp.Success = false;
                                    resp.Message = $"No valid scanned serials found for PosId: { posId }";
                                }
                            }
                        }
                        else
                        {
                            // No reads fall inside the window, so nothing is deleted; older reads
                            // for this till remain until a later request with fresh reads clears
                            // them.
                            resp.Serials = null;
                            resp.Success = false;
                            resp.Message = $"No valid scanned serials found for PosId: { posId }";
                        }
                    }
                    else
                    {
                        // No reader lists this till, so there is no BufferTime to build the window
                        // from.
                        resp.Serials = null;
                        resp.Success = false;
                        resp.Message = $"Reader settings is empty";
                    }
                }
                else
                {
                    resp.Serials = null;
                    resp.Success = false;
                    resp.Message = $"PosId parameter is empty";
                }
            }
            catch(Exception ex)
            {
                // Serials is cleared so a partly built list is not returned alongside a failure.
                resp.Serials = null;
                resp.Success = false;
                resp.Message = "Please contact administrator";
                _logService.LogMongoException("GetEpcInformationsByPos", "jpos", ex);
            }
            // As in the posting method, the response is logged outside the try for every outcome.
            _logService.LogMongo("GetEpcInformationsByPos", "jpos", posId, $"Outgoing Response: { JsonSerializer.Serialize(resp) }");
            return resp;
        }
        /// <summary>
        /// Looks up a single EPC for a till. A local record is returned at once and refreshed from
        /// the cloud only when it is neither received nor sold. An unknown EPC is fetched from the
        /// cloud, filtered, stored and returned. posId goes to the cloud query and the log but does
        /// not narrow the local lookup.
        /// </summary>
        public async Task<JsonSerialInfoResponse> GetEpcInformationsByEpc(string epc, string posId)
        {
            JsonSerialInfoResponse resp = new JsonSerialInfoResponse();
            try
            {
                if(!string.IsNullOrEmpty(epc) && !string.IsNullOrEmpty(posId))
                {
                    var serialCollection = _database.GetCollection<SerialModel>("a_item_serial");
                    // Equality match on Epc; if several documents share the EPC, only the first
                    // found is used.
                    var serial = serialCollection.Find(x => x.Epc == epc).FirstOrDefault();
                    if(serial != null)
                    {
                        resp.Serials.Add(new JsonSerialInfo{
                            Epc = serial.Epc,
                            ItemMasterCode = serial.ItemMasterCode,
                            ItemUomCode = serial.ItemUomCode,
                            IsReceived = serial.IsReceived,
                            IsSold = serial.IsSold
                        });
                        // Received or sold serials are returned as stored; only a serial in
                        // neither state triggers a cloud call.
                        if(!serial.IsReceived && !serial.IsSold)
                        {
                            JsonSerialSoldInfoResponse apiresponse = await _apiService.CloudQuerySerials(new List<string>{serial.Epc}, posId).ConfigureAwait(false);

                            if(apiresponse.Success && apiresponse.Serials.Count > 0)
                            {
                                if(_settingsService.AppSettings.EnableBrandSync)
                                {
                                    apiresponse.Serials = apiresponse.Serials.Where(x => _settingsService.AppSettings.BrandIds.Contains(x.ItemBrandId)).ToList();
                                }

                                if(apiresponse.Serials.Count > 0)
                                {
                                    // The response row is changed in place, so the caller gets the
                                    // refreshed flags in this same response.
                                    foreach(var sold in apiresponse.Serials)
                                    {
                                        var serialItem = resp.Serials.FirstOrDefault(x => x.Epc == sold.Epc);
                                        if(serialItem != null)
                                        {
                                            serialItem.IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(sold.WarehouseCode) ? sold.IsReceived : false ) : sold.IsReceived;
                                            serialItem.IsSold = sold.IsSold;
                                        }
                                    }

                                    var serials = apiresponse.Serials.Select(serial => new SerialModel
                                    {
                                        Epc = serial.Epc,
                                        ItemMasterCode = serial.ItemMasterCode,
                                        ItemUomCode = serial.ItemUomCode,
                                        WarehouseCode = serial.WarehouseCode,
                                        IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived,
                                        IsSold = serial.IsSold,
                                        UpdatedDate = serial.IsSold ? new DateTimeOffset(DateTime.Now) : null
                                    }).ToList();
                                    UpsertSerials(serials);
                                }
                            }
                        }
                        // Set whenever the EPC exists locally, whether or not the cloud refresh
                        // ran or succeeded.
                        resp.Success = true;
                    }
                    else
                    {
                        // Unlike the lookup by till, this sends the EPC to the cloud without
                        // needing any raw read.
                        JsonSerialSoldInfoResponse apiresponse = await _apiService.CloudQuerySerials(new List<string>{epc}, posId).ConfigureAwait(false);
                        if(apiresponse.Success && apiresponse.Serials.Count > 0)
                        {
                            // As on the other paths, BrandIds filters only when EnableBrandSync is on.
                            var filteredSerials = _settingsService.AppSettings.EnableBrandSync ? apiresponse.Serials.Where(x => _settingsService.AppSettings.BrandIds.Contains(x.ItemBrandId)).ToList() : apiresponse.Serials;
                            if(filteredSerials != null && filteredSerials.Count > 0)
                            {
                                var serials = filteredSerials.Select(serial => new SerialModel
                                {
                                    Epc = serial.Epc,
                                    ItemMasterCode = serial.ItemMasterCode,
                                    ItemUomCode = serial.ItemUomCode,
                                    WarehouseCode = serial.WarehouseCode,
                                    IsReceived = _settingsService.AppSettings.WarehouseList.Count > 0 ? (_settingsService.AppSettings.WarehouseList.Contains(serial.WarehouseCode) ? serial.IsReceived : false ) : serial.IsReceived,
                                    IsSold = serial.IsSold,
                                    UpdatedDate = serial.IsSold ? new DateTimeOffset(DateTime.Now) : null
                                }).ToList();
                                resp.Serials.AddRange(serials.Select(x => new JsonSerialInfo{
                                    Epc = x.Epc,
                                    ItemMasterCode = x.ItemMasterCode,
                                    ItemUomCode = x.ItemUomCode,
                                    IsReceived = x.IsReceived,
                                    IsSold = x.IsSold
                                }).ToList());
                                UpsertSerials(serials);
                                resp.Success = true;
                            }
                            else
                            {
                                // A serial removed by the brand filter is reported as not found
                                // and is not stored.
                                resp.Serials = null;
                                resp.Success = false;
                                resp.Message = $"Serial not found";
                            }
                        }
                        else
                        {
                            resp.Serials = null;
                            resp.Success = false;
                            resp.Message = $"Serial not found";
                        }
                    }
                }
                else
                {
                    // When both parameters are empty, the PosId message is the one returned.
                    if(string.IsNullOrEmpty(posId))
                    {
                        resp.Serials = null;
                        resp.Success = false;
                        resp.Message = $"PosId parameter is empty";
                    }
                    else 
                    {
                        resp.Serials = null;
                        resp.Success = false;
                        resp.Message = $"EPC parameter is empty";
                    }
                    
                }

            } 
            catch (Exception e) 
            {
                resp.Serials = null;
                resp.Success = false;
                resp.Message = "Please contact administrator";
                _logService.LogMongoException("GetEpcInformationsByEpc", "jpos", e);
            }

            // Only the outgoing response is logged here; no incoming-request line is written,
            // unlike the other two public methods.
            _logService.LogMongo("GetEpcInformationsByEpc", "jpos", posId, $"Outgoing Response: { JsonSerializer.Serialize(resp) }");
            return resp;
        }

        /// <summary>
        /// Writes cloud-derived serials into a_item_serial keyed by EPC. It inserts documents for
        /// new EPCs and overwrites the item, unit, warehouse and flag fields on existing ones.
        /// Callers pass lists that are already brand-filtered and warehouse-adjusted.
        /// </summary>
        private void UpsertSerials(List<SerialModel> data)
        {
            var collection = _database.GetCollection<SerialModel>("a_item_serial");
            List<MongoDB.Driver.WriteModel<SerialModel>> bulkOps = new List<MongoDB.Driver.WriteModel<SerialModel>>();

            foreach (var item in data)
            {
                // On insert, MongoDB copies the equality field from this filter into the new
                // document, which is how Epc gets stored even though the update never sets it.
                var filter = MongoDB.Driver.Builders<SerialModel>.Filter.Eq(x => x.Epc, item.Epc);
                // Every listed field is overwritten, so a cloud answer replaces flags set by a
                // till. For example, a serial marked sold by UpdateItemSerials reads as unsold
                // again if the cloud still reports it unsold.
                var update = MongoDB.Driver.Builders<SerialModel>.Update
                                                                  .Set(x => x.ItemMasterCode, item.ItemMasterCode)
                                                                  .Set(x => x.ItemUomCode, item.ItemUomCode)
                                                                  .Set(x => x.WarehouseCode, item.WarehouseCode)
                                                                  .Set(x => x.IsReceived, item.IsReceived)
                                                                  .Set(x => x.IsSold, item.IsSold)
                                                                  .Set(x => x.UpdatedDate, new DateTimeOffset(DateTime.Now));

                // IsUpsert makes the operation insert a new document when no serial has this EPC.
                var upsertOperation = new MongoDB.Driver.UpdateOneModel<SerialModel>(filter, update) { IsUpsert = true };
                bulkOps.Add(upsertOperation);
            }

            if (bulkOps.Any())
            {
                // Unordered, so the server attempts every operation even after one fails, and the
                // driver reports the failures together afterwards as an exception that the
                // caller's catch turns into a failure response. If data holds the same EPC twice,
                // both operations target one document and which runs last is not fixed.
                collection.BulkWrite(bulkOps, new MongoDB.Driver.BulkWriteOptions { IsOrdered = false });
            }
        }
    }
}
