/*
 * Loads RFID stations and their readers from the API and keeps them in memory. Each batch of tag
 * reads from a reader goes to running counters, a per-EPC merge map, a write queue and a broadcast
 * to every hub client. Initialize starts three timers: each second queued reads are upserted into
 * a_rfid_raw keyed by EPC, and every 10 seconds disconnected non-Nedap readers are rebuilt and the
 * merge map is cleared. A background loop reports offline readers and antennas to the cloud hub at
 * the configured interval. The station and reader lists are swapped for new lists rather than
 * changed in place, and a lock guards the counters.
 */
using IxnoTec.Core.Helpers;
using IxnoTec.Core.Hubs;
using IxnoTec.Core.Models;
using JsonDataClass;
using JsonDataClass.Mongo;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using Polly;
using RestSharp;
using Serilog;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.NetworkInformation;
using static IxnoTec.Core.Models.RFIDStationModel;
using Timer = System.Timers.Timer;
using ReaderModel = IxnoTec.Core.Models.ReaderModel;

namespace IxnoTec.Core.Services
{
    public class ReaderService
    {
        /// <summary>
        /// Stations loaded by GetReaders, each holding its ReaderModel objects. It is null until
        /// Initialize runs, so Initialize must come first; GetStations returns null while it is
        /// null or empty.
        /// </summary>
        private List<RFIDStationModel> _stations;
        /// <summary>
        /// Flat list of every reader GetReaders created. CheckRfidConnection swaps readers only in
        /// the station lists, so SyncRfidConnection's lookups here find the object first created
        /// for that ReaderId and Station.
        /// </summary>
        private List<ReaderModel> _readers;
        /// <summary>
        /// Holds the antenna list of the last non-Nedap reader loaded; each reader keeps its own
        /// list in AntennaList.
        /// </summary>
        private List<AntennaModel> _antennas;
        /// <summary>
        /// Single-slot gate so only one post-timer tick writes at a time; a tick that fires during
        /// a write waits for it instead of overlapping it.
        /// </summary>
        private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Reads waiting for the Mongo write: filled by Reader_TagRead, drained by
        /// PostTimer_Elapsed and emptied by ClearTags.
        /// </summary>
        private ConcurrentQueue<TagModel> _postQueue;
        /// <summary>
        /// Reads merged by EPC: a repeat adds its COUNT and takes the newest reader, antenna, RSSI
        /// and seen time.
        /// </summary>
        private ConcurrentDictionary<string, TagModel> _tags;
        /// <summary>
        /// Lets StartSync cancel the loop it started earlier before it starts a new one.
        /// </summary>
        private CancellationTokenSource ts;
        private readonly IMongoDatabase _database;
        private readonly SettingsService _settingsService;
        private readonly ApiService _apiService;
        private readonly SignalRService _signalRService;
        private readonly IHubContext<ServiceHub> _hubContext;
        private readonly LogService _logService;
        /// <summary>
        /// Scan counters reported by CheckReaderServiceStatus; CheckTimeReset zeroes the daily and
        /// hourly ones.
        /// </summary>
        private double _totalScanned, _todayTotalScanned, _lastHourTotalScanned;
        // Each reader raises its tag reads on its own thread.
        private readonly object _counterLock = new object();
        /// <summary>
        /// Day and hour of the last counter reset, compared by CheckTimeReset.
        /// </summary>
        private DateTime _currentDay;
        private DateTime _currentHour;
        private readonly ServerConfig _serverConfig;

        /// <summary>
        /// Only stores dependencies; all state, timers and loading are set up in Initialize.
        /// </summary>
        public ReaderService(IMongoDatabase database, SettingsService settingsService, ApiService apiService, SignalRService signalRService, IHubContext<ServiceHub> hubContext, LogService logService, IOptions<ServerConfig> serverConfig)
        {
            _database = database;
            _settingsService = settingsService;
            _apiService = apiService;
            _signalRService = signalRService;
            _logService = logService;
            _hubContext = hubContext;
            _serverConfig = serverConfig.Value;
        }

        /// <summary>
        /// Must run before the other members. It creates the collections, starts the timers and the
        /// sync loop, then loads stations. A second call would start another set of timers and
        /// replace the lists.
        /// </summary>
        public async Task Initialize()
        {

            _stations = new List<RFIDStationModel>();
            _readers = new List<ReaderModel>();
            _antennas = new List<AntennaModel>();
            _postQueue = new ConcurrentQueue<TagModel>();
            _tags = new ConcurrentDictionary<string, TagModel>();
            // Both marks start at the current time, so the first reset happens on the first read
            // after the day or hour changes.
            _currentDay = DateTime.Now;
            _currentHour = DateTime.Now;

            Timer postTimer = new Timer();
            postTimer.Elapsed += new System.Timers.ElapsedEventHandler(PostTimer_Elapsed);
            // AutoReset makes the tick recur every 1000 ms even while an earlier tick is still
            // writing; the semaphore in the handler puts those ticks in order.
            postTimer.Interval = 1000;
            postTimer.AutoReset = true;
            postTimer.Start();

            Timer connectionTimer = new Timer();
            connectionTimer.Elapsed += new System.Timers.ElapsedEventHandler(ConnectionTimer_Elapsed);
            // Every 10 seconds CheckRfidConnection rebuilds readers that are still marked
            // disconnected.
            connectionTimer.Interval = 10000;
            connectionTimer.AutoReset = true;
            connectionTimer.Start();

            Timer clearTimer = new Timer();
            clearTimer.Elapsed += new System.Timers.ElapsedEventHandler(ClearTimer_Elapsed);
            clearTimer.Interval = 10000;
            clearTimer.AutoReset = true;
            clearTimer.Start();

            // The cloud hub and the status report start once login has stored the token.
            await _signalRService.Initialize();
            StartSync();

            // Stations load last, so the first timer ticks and sync passes can find empty lists
            // and do nothing.
            await GetReaders();
        }

        /// <summary>
        /// Second catch around CheckRfidConnection, which also logs its own errors.
        /// </summary>
        private void ConnectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                CheckRfidConnection();
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("ConnectionTimer_Elapsed", ex);
            }
        }

        /// <summary>
        /// async void so the timer callback can await the semaphore and the bulk write; failures
        /// are logged in the catch and go no further.
        /// </summary>
        private async void PostTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            await _semaphore.WaitAsync(); 

            try
            {
                List<TagModel> serials = new List<TagModel>();

                // Takes at most 1000 reads per tick and leaves the rest for later ticks. Example:
                // with 2500 queued, successive ticks take 1000, 1000, then 500.
                while (serials.Count < 1000 && _postQueue.TryDequeue(out var serial))
                {
                    serials.Add(serial);
                }

                // Returning inside try still runs finally, so an empty tick releases the
                // semaphore.
                if (serials.Count == 0)
                    return;

                var collection = _database.GetCollection<RawSerialModel>("a_rfid_raw");

                var bulkOps = new List<WriteModel<RawSerialModel>>();

                foreach (var serial in serials)
                {
                    // One document per EPC: a later read of the same tag replaces the earlier one.
                    var filter = Builders<RawSerialModel>.Filter.Where(x => x.Epc == serial.EPC);

                    // With IsUpsert the operation inserts when no document has this EPC and
                    // otherwise replaces the whole document, so CreatedDate holds the time of the
                    // latest write.
                    var upsertOperation = new ReplaceOneModel<RawSerialModel>(filter, new RawSerialModel
                    {
                        Epc = serial.EPC,
                        PosId = serial.READER,
                        CreatedDate = DateTime.Now,
                        Antenna = serial.ANTENNA,
                        AntennaName = serial.AntennaName
                    })
                    {
                        IsUpsert = true
                    };

                    bulkOps.Add(upsertOperation);
                }

                // If a batch holds the same EPC twice, the operations run in list order, so the
                // later read wins.
                await collection.BulkWriteAsync(bulkOps);
                
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("PostTimer_Elapsed", ex);
            }
            finally
            {
                // Released in finally so a failed or empty tick never blocks later ticks.
                _semaphore.Release();
            }
            
        }

        /// <summary>
        /// Runs every 10 seconds and drops the tag map. Reads not yet written stay queued for the
        /// post timer.
        /// </summary>
        private void ClearTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                _tags.Clear();
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("ClearTimer_Elapsed", ex);
            }
        }
        

        /// <summary>
        /// Copies each station into a DTO with only name, description and per-reader fields. It
        /// returns null, not an empty list, when no stations are loaded, and it runs without
        /// awaiting anything.
        /// </summary>
        public async Task<List<RFIDStationDto>> GetStations()
        {
            if(_stations != null && _stations.Count > 0)
            {
                List<RFIDStationDto> list = new List<RFIDStationDto>();
                foreach (RFIDStationModel station in _stations)
                {
                    RFIDStationDto dto = new RFIDStationDto
                    {
                        StationName = station.StationName,
                        Description = station.Description,
                        Readers = station.Readers.Select(r => new ReaderDto
                        {
                            ReaderName = r.ReaderName,
                            IsNedap = r.IsNedap,
                            IPAddress = r.IPAddress,
                            IsConnected = r.IsConnected
                        }).ToList()
                    };

                    list.Add(dto);
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Reader counts come from the station lists, so a reader rebuilt by CheckRfidConnection is
        /// counted once, through its current object. SelectMany throws if Initialize has not yet
        /// created _stations.
        /// </summary>
        public async Task<ReaderServiceInformation> CheckReaderServiceStatus()
        {
            return new ReaderServiceInformation
            {
                TotalScanned = _totalScanned,
                TodayTotalScanned = _todayTotalScanned,
                LastHourTotalScanned = _lastHourTotalScanned,
                TotalReaders = _stations.SelectMany(x => x.Readers).Count(),
                ConnectedReaders = _stations.SelectMany(x => x.Readers).Where(r => r.IsConnected).Count(),
            };
        }

        /// <summary>
        /// Empties both the merge map and the write queue, so reads queued but not yet posted are
        /// never written.
        /// </summary>
        public async Task ClearTags()
        {
            try
            {
                _tags.Clear();
                this._postQueue.Clear();
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("ClearLog", ex);
            }
        }

        /// <summary>
        /// Writes to the reader log and sends the same text to every hub client without awaiting
        /// the send.
        /// </summary>
        private void Log(string message)
        {
            _logService.LogReader("ReaderService", message);
            _= _hubContext.Clients.All.SendAsync("ReceiveReaderLog", message);
        }

        /// <summary>
        /// Loads stations only when the configured server answers within the ping timeout;
        /// otherwise it returns with nothing loaded, and this method does not try again.
        /// </summary>
        public async Task GetReaders()
        {
            try
            {
                var collection = _database.GetCollection<JsonDataClass.Mongo.ReaderModel>("a_rfid_reader");

                if(await PingHelper.CheckForInternetConnection(10000, _serverConfig.Host, _serverConfig.Scheme))
                {
                    // Retries up to 5 times, 3 seconds apart, on HttpRequestException or an
                    // unsuccessful response. That is at most 6 attempts and about 15 seconds of
                    // waiting. After the last retry, the final result is returned or the final
                    // exception is rethrown.
                    RfidStationResp resp = await Policy
                   .Handle<HttpRequestException>()
                   .OrResult<RfidStationResp>(r => !r.Success)
                   .WaitAndRetryAsync(
                       retryCount: 5,
                       sleepDurationProvider: _ => TimeSpan.FromSeconds(3)
                   )
                   .ExecuteAsync(async () => await _apiService.GetRfidStations());

                    if (resp.Success && resp.Stations.Count > 0)
                    {
                        foreach (RfidStation station in resp.Stations)
                        {
                            // A station whose name is already loaded is skipped as a whole. A
                            // later call therefore adds only new stations and never updates the
                            // readers of existing ones.
                            if(_stations.FirstOrDefault(x => x.StationName == station.StationName) == null)
                            {
                                RFIDStationModel stationModel = new RFIDStationModel
                                {
                                    StationId = station.StationId,
                                    StationName = station.StationName,
                                    Description = station.Description,
                                    IsActive = true
                                };

                                foreach (RFIDReadersConfig reader in station.ReaderList)
                                {
                                    ReaderModel readerModel = null;

                                    // Model is compared case-insensitively and must not be null.
                                    // Any model other than nedap takes the antenna path.
                                    if (reader.Model.ToLower() == "nedap")
                                    {
                                        readerModel = new ReaderModel(reader.IPAddress, true, _logService)
                                        {
                                            ReaderId = reader.ReaderId,
                                            ReaderName = reader.ReaderName,
                                            Station = station.StationName
                                        };

                                        // Upserts the reader's settings in a_rfid_reader, keyed by
                                        // the reader name stored in Model. The Nedap entry lists
                                        // the reader name as its only antenna name.
                                        collection.ReplaceOne(
                                                    Builders<JsonDataClass.Mongo.ReaderModel>.Filter.Where(x => x.Model == reader.ReaderName),
                                                    new JsonDataClass.Mongo.ReaderModel { Model = reader.ReaderName, BufferTime = reader.BufferTime, WarehouseCode = reader.WarehouseCode, AntennaName = new List<string> { reader.ReaderName }, IpAddress = reader.IPAddress },
                                                    new ReplaceOptions { IsUpsert = true });

                                    }
                                    else 
                                    {
                                        List<AntennaModel> antennas = new List<AntennaModel>();

                                        foreach(AntConfig config in reader.Configs)
                                        {
                                             // Copies each antenna's settings from its config
                                             // entry; AntNo and RSSI are narrowed by casts.
                                             antennas.Add(new AntennaModel
                                            {
                                                AntennaId = (ushort)config.AntNo,
                                                Name = config.Antennas,
                                                Power = config.Power,
                                                IsEnabled = config.Enable,
                                                TagCount = config.SeenCount,
                                                Rssi = (int)config.RSSI,
                                                Mode = config.Mode,
                                                HoldSec = config.TagHoldSecond
                                            });
                                        }

                                        readerModel = new ReaderModel(reader.IPAddress, false, _logService)
                                        {
                                            ReaderId = reader.ReaderId,
                                            ReaderName = reader.ReaderName,
                                            AntennaList = antennas,
                                            Station = station.StationName
                                        };

                                            // Same upsert as for Nedap, but SelectMany flattens
                                            // every antenna's Name collection into one list of
                                            // names for the stored document.
                                            collection.ReplaceOne(
                                            Builders<JsonDataClass.Mongo.ReaderModel>.Filter.Where(x => x.Model == reader.ReaderName),
                                            new JsonDataClass.Mongo.ReaderModel { Model = reader.ReaderName, BufferTime = reader.BufferTime, WarehouseCode = reader.WarehouseCode, AntennaName = antennas.SelectMany(x => x.Name).ToList(), IpAddress = reader.IPAddress },
                                            new ReplaceOptions { IsUpsert = true });

                                        this._antennas = antennas;
                                    }
                         
                                    // Handlers are attached before the reader joins the lists;
                                    // CheckRfidConnection attaches the same three to each rebuilt
                                    // reader.
                                    readerModel.TagRead += Reader_TagRead;
                                    readerModel.DisconnectStatus += ReaderModel_DisconnectStatus;
                                    readerModel.ConnectStatus += ReaderModel_ConnectStatus;                                                                        
                                    // The shared lists are replaced, not changed, so threads
                                    // enumerating them (tag reads, status) are not disturbed.
                                    this._readers = this._readers.Append(readerModel).ToList();
                                    stationModel.Readers.Add(readerModel);
                                }
                                this._stations = this._stations.Append(stationModel).ToList();
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Any failure is only logged, including an exception left after the retries run
                // out. The lists keep what was added before it.
                _logService.LogReaderError("GetReaders", ex);
            }
            

        }

        private void ReaderModel_DisconnectStatus(bool success)
        {
            try
            {
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("ReaderModel_DisconnectStatus", ex);
            }
        }

        /// <summary>
        /// Marks the first reader with this name, across all stations, as connected, so names must
        /// be unique across stations for the right reader to be marked. This service never sets
        /// IsConnected back to false.
        /// </summary>
        private void ReaderModel_ConnectStatus(string readerName)
        {
            try
            {
                if (!string.IsNullOrEmpty(readerName))
                {
                    var reader = this._stations.SelectMany(x => x.Readers).Where(r => r.ReaderName == readerName).FirstOrDefault();

                    if(reader != null)
                    {
                        reader.IsConnected = true;
                    }
                }                
            }
            catch(Exception ex)
            {
                _logService.LogReaderError("ReaderModel_ConnectStatus", ex);
            }
        }

        /// <summary>
        /// Runs on each reader's own thread with one batch. The total counts every tag in the batch
        /// before any filtering. The day and hour counters count per tag, by seen time.
        /// </summary>
        private void Reader_TagRead(TagModel[] tags)
        {

            lock (_counterLock)
            {
                this._totalScanned += tags.Count();

                // Resetting before counting means a batch after midnight or an hour boundary
                // starts from zero.
                CheckTimeReset();
            }

            foreach(TagModel tag in tags)
            {
                #region UPDATE TODAY & HOURLY COUNT

                lock (_counterLock)
                {
                    // Seen time is compared with the current clock, not with the reset marks.
                    // Example: a tag seen at 10:59 whose batch arrives at 11:00 is not counted for
                    // the hour, because the hour counter was just reset and 10 is not 11.
                    if (tag.SeenTime.Date == DateTime.Today)
                    {
                        this._todayTotalScanned++;
                    }

                    if(tag.SeenTime.Hour == DateTime.Now.Hour)
                    {
                        this._lastHourTotalScanned++;
                    }
                }

                #endregion

                // Nedap reads skip the antenna lookup and the filter, and are always merged and
                // queued. Other reads are kept only when their reader and antenna are found and
                // the EPC passes the antenna's pattern.
                if (!tag.IsNedap)
                {
                    // A tag of a reader not in the station lists finds no antenna and is not
                    // stored.
                    var antenna = this._stations.SelectMany(x => x.Readers).Where(x => x.ReaderName == tag.READER).FirstOrDefault()?.AntennaList.Where(x => x.AntennaId == tag.ANTENNA).FirstOrDefault();
                    if (antenna != null)
                    {

                        
                        bool can_post = true;
                        // An empty pattern allows any EPC. Without a star the EPC must match
                        // exactly. With a star, every star is removed and the rest is matched as a
                        // suffix or a prefix.
                        if (!string.IsNullOrEmpty(antenna.EpcPattern))
                        {
                            if (antenna.EpcPattern.Contains('*'))
                            {
                                if (antenna.EpcPattern[0] == '*')
                                {
                                    // A leading star matches by suffix. Example: *A1 keeps EPCs
                                    // ending in A1.
                                    can_post = tag.EPC.EndsWith(antenna.EpcPattern.Replace("*", String.Empty));
                                }else
                                {
                                    // A star anywhere else matches by prefix. Example: 30A* keeps
                                    // EPCs starting with 30A, and 3*0 becomes the prefix 30.
                                    can_post = tag.EPC.StartsWith(antenna.EpcPattern.Replace("*", String.Empty));
                                }
                            }
                            else
                            {
                                can_post = tag.EPC.Equals(antenna.EpcPattern);
                            }
                        }

                        if (can_post)
                        {
                            
                            // The first read of an EPC is stored as is. Repeats add their COUNT
                            // into that stored object and copy the newest fields. The stored
                            // object was also queued, so if it is still unwritten, it is written
                            // with the later reader and antenna.
                            _tags.AddOrUpdate(tag.EPC, tag, (key, existing) =>
                            {
                                existing.COUNT += tag.COUNT;
                                existing.RSSI = tag.RSSI;
                                existing.READER = tag.READER;
                                existing.SeenTime = tag.SeenTime;
                                existing.ANTENNA = tag.ANTENNA;
                                existing.AntennaName = tag.AntennaName;
                                return existing;
                            });

                            // Every accepted read is queued, not only new EPCs; the upsert by EPC
                            // collapses repeats in Mongo.
                            _postQueue.Enqueue(tag);
                        }
                    }
                }
                else
                {
                    _tags.AddOrUpdate(tag.EPC, tag, (key, existing) =>
                    {
                        existing.COUNT += tag.COUNT;
                        existing.RSSI = tag.RSSI;
                        existing.READER = tag.READER;
                        existing.SeenTime = tag.SeenTime;
                        existing.ANTENNA = tag.ANTENNA;
                        existing.AntennaName = tag.AntennaName;
                        return existing;
                    });

                    _postQueue.Enqueue(tag);

                }
                
                             

                // Every read in the batch is broadcast, including reads the antenna pattern
                // filtered out, without awaiting the send.
                _ = _hubContext.Clients.All.SendAsync("ReceiveTag", tag);
            }

        }

        /// <summary>
        /// Runs under the counter lock. The day reset compares dates, while the hour reset compares
        /// only the hour of day. Example: last reset at 14:05, a read at 14:50 leaves the count,
        /// and a read at 15:01 zeroes it and moves the mark to 15:01.
        /// </summary>
        private void CheckTimeReset() 
        {
            var now = DateTime.Now;
            if (now.Date != _currentDay.Date)
            {
                this._todayTotalScanned = 0;
                _currentDay = now.Date; // Update last reset day
            }

            if(now.Hour != _currentHour.Hour)
            {
                this._lastHourTotalScanned = 0;
                _currentHour = now; // Update last reset hour
            }
        }

        /// <summary>
        /// Runs every 10 seconds. Nedap readers marked disconnected are left as they are.
        /// </summary>
        private void CheckRfidConnection()
        {
            try
            {
                Log("Checking RFID reader connection status...");
                // ToList takes a snapshot, so the station lists can be replaced inside the loop.
                List<ReaderModel> disconnect_list = this._stations.SelectMany(x => x.Readers).Where(r => !r.IsConnected).ToList();

                if (disconnect_list.Count() > 0)
                {
                    foreach (ReaderModel device in disconnect_list)
                    {
                        if (!device.IsNedap)
                        {
                            // The station is found by name, so the rebuilt reader goes into the
                            // first station with that name.
                            var station = this._stations.Where(x => x.StationName == device.Station).FirstOrDefault();
                            if (station != null)
                            {
                                // A new object is built with the same settings and the same
                                // antenna list instance, and takes the disconnected reader's place.
                                // The old object is not unsubscribed from the events here.
                                // A reader that never connects is rebuilt on every 10-second tick.
                                ReaderModel newDevice = new ReaderModel(device.IPAddress, device.IsNedap, _logService)
                                {
                                    ReaderId = device.ReaderId,
                                    ReaderName = device.ReaderName,
                                    AntennaList = device.AntennaList,
                                    Station = device.Station
                                };

                                newDevice.TagRead += Reader_TagRead;
                                newDevice.DisconnectStatus += ReaderModel_DisconnectStatus;
                                newDevice.ConnectStatus += ReaderModel_ConnectStatus;

                                // The list is replaced, not changed, so threads enumerating the
                                // old one (tag reads, status queries) are not disturbed.
                                station.Readers = station.Readers.Select(r => r == device ? newDevice : r).ToList();
                            }
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                _logService.LogReaderError("CheckRfidConnection", ex);
            }
        }

        /// <summary>
        /// Reports only changes to the cloud hub. A reader's offline state is sent once until it
        /// connects again, and each antenna's offline state once until that antenna reports
        /// connected. Nedap readers are skipped.
        /// </summary>
        private void SyncRfidConnection()
        {
            try
            {
                Log("Syncing RFID reader connection status...");
                List<ReaderModel> reader_list = this._stations.SelectMany(x => x.Readers).ToList();
                
                foreach (ReaderModel device in reader_list)
                {
                    if(!device.IsNedap)
                    {
                        List<RFIDAntennaStatus> antList = new List<RFIDAntennaStatus>();

                        if (device.IsConnected)
                        {
                            // The notified flag lives on the matching _readers object, while the
                            // connection state comes from the station-list reader.
                            var reader = this._readers.Where(x => x.ReaderId == device.ReaderId && x.Station == device.Station).FirstOrDefault();
                            if (reader != null)
                            {
                                reader.ReaderOfflineNotified = false;
                                // Antenna states come from the station-list reader, and the
                                // offline flags are set on the antennas it returns.
                                List<AntennaModel> antennas = device.CheckAntennaStatus();
                                if (antennas.Count > 0)
                                {
                                    //update antenna status on control center
                                    foreach (AntennaModel antenna in antennas)
                                    {
                                        if (!antenna.IsConnected && !antenna.AntennaOfflineNotified)
                                        {
                                            antList.Add(new RFIDAntennaStatus
                                            {
                                                AntNo = antenna.AntennaId,
                                                IsOnline = false,
                                                Notified = false
                                            });
                                            antenna.AntennaOfflineNotified = true;
                                        }
                                        else if (antenna.IsConnected)
                                        {
                                            antenna.AntennaOfflineNotified = false;
                                        }
                                    }

                                    if (antList.Count > 0)
                                    {
                                         // Sends the reader id and a comma list of newly offline
                                         // antenna numbers; antennas 2 and 4 give 2,4. The send is
                                         // not awaited, so its failure is not caught here.
                                         _= _signalRService.Connection.InvokeAsync("UpdateAntennaStatus", device.ReaderId, string.Join(",", antList.Select(a => a.AntNo.ToString()).ToList()));
                                    }

                                }
                            }
                        }
                        else
                        {
                            var reader = this._readers.Where(x => x.ReaderId == device.ReaderId && x.Station == device.Station).FirstOrDefault();
                            if (reader != null && !reader.ReaderOfflineNotified)
                            {
                                //update reader status to offline on control center
                                _= _signalRService.Connection.InvokeAsync("UpdateReaderStatus", device.ReaderId);
                                reader.ReaderOfflineNotified = true;
                            }
                        }


                    }                                
                }
            }
            catch(Exception ex)
            {

                _logService.LogReaderError("SyncRfidConnection", ex);
            }
        }
        /// <summary>
        /// Cancels any earlier loop, starts a new one on the thread pool and returns at once.
        /// Exceptions inside the loop do not reach this try.
        /// </summary>
        private async void StartSync()
        {
            try
            {
                if (this.ts != null)
                {
                    this.ts.Cancel();
                }

                this.ts = new CancellationTokenSource();

                _ = Task.Run(async () =>
                {
                    while (!this.ts.Token.IsCancellationRequested)
                    {
                        // Status is synced only when the server answers and the setting is on; the
                        // wait runs either way.
                        if (await PingHelper.CheckForInternetConnection(10000, _serverConfig.Host, _serverConfig.Scheme))
                        {
                            if (_settingsService.AppSettings.EnableReaderStatusSync)
                            {
                                SyncRfidConnection();
                            }
                        }
                        // The interval is read in seconds from settings on each pass, so a changed
                        // value applies to the next wait. Cancelling during the wait ends the loop
                        // through the delay's cancellation exception.
                        await Task.Delay(_settingsService.AppSettings.ReaderSyncInterval * 1000, this.ts.Token);
                    }
                });

            }
            catch (Exception ex) 
            {
                _logService.LogReaderError("StartSync", ex);
            }
            
        }
    }
}
