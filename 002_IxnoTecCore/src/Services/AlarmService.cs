/*
 * Runs the anti-theft alarm side of the service in two ways: a TCP server that answers gate
 * readers with an alarm decision for each tag, and an optional websocket client that receives RFID
 * alarm events. Gate reads are looked up in the a_item_serial collection, and a tag raises an
 * alarm only when it has been received but not sold. Both paths hand tuples of (EPC, flag set for
 * websocket events, alarm flag, local time) to AntiTheftLogging. That method updates the in-memory
 * today and last-hour counters under a shared lock and bulk-inserts one document per tag into
 * a_anti_theft_log. Initialize sets the counter baselines and starts both paths, and every log
 * line is also pushed to all SignalR hub clients.
 */
using IxnoTec.Core.Hubs;
using IxnoTec.Core.Models;
using JsonDataClass.Mongo;
using JsonDataClass.Pelvilix;
using Microsoft.AspNetCore.SignalR;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace IxnoTec.Core.Services
{
    public class AlarmService
    {
        private readonly ApiService _apiService;
        private readonly SettingsService _settingsService;
        private readonly LogService _logService;

        /// <summary>
        /// Cancels the accept loop started by StartListener; it is replaced each time the listener
        /// is restarted.
        /// </summary>
        private CancellationTokenSource ts;
        /// <summary>
        /// Cancels the event subscription's reconnect loop; each StartEventSubscription call
        /// cancels the previous source before making a new one.
        /// </summary>
        private CancellationTokenSource ts_event;

        private TcpListener listener;
        /// <summary>
        /// Static, so one websocket is shared by every AlarmService instance; the reconnect loop
        /// disposes and replaces it on each attempt, and StopEventSubscription disposes it.
        /// </summary>
        static ClientWebSocket webSocket;
        private readonly IHubContext<ServiceHub> _hubContext;
        private readonly IMongoDatabase _database;

        /// <summary>
        /// Day and hour in which the counters were last reset; CheckTimeReset compares the current
        /// time against them.
        /// </summary>
        private DateTime _currentDay;
        private DateTime _currentHour;
        /// <summary>
        /// Time of the most recently processed alarm, which is not necessarily the latest in time:
        /// a websocket event carrying an older time still overwrites it.
        /// </summary>
        private DateTime _lastAlarm;
        /// <summary>
        /// Alarm counts reported by CheckAlarmServiceStatus; they live only in memory and start at
        /// zero on each run.
        /// </summary>
        private double _todayTotalAlarm = 0;
        private double _lastHourTotalAlarm = 0;
        // Gate connections and the event websocket log alarms on their own threads.
        private readonly object _counterLock = new object();

        public AlarmService(ApiService apiService, SettingsService settingsService, IHubContext<ServiceHub> hubContext, IMongoDatabase database, LogService logService)
        {
            _apiService = apiService;
            _settingsService = settingsService;
            _logService = logService;
            _hubContext = hubContext;
            _database = database;
        }

        /// <summary>
        /// Sets both counter baselines to now, so the first CheckTimeReset keeps the counters, then
        /// starts the gate listener and, if settings enable it, the event subscription. The
        /// subscription call is not awaited; it only starts a background task.
        /// </summary>
        public async Task Initialize()
        {
            _currentDay = DateTime.Now;
            _currentHour = DateTime.Now;
            StartListener();

            if (_settingsService.AppSettings.EnableEventSubscription)
            {
                StartEventSubscription();
            }
        }

        /// <summary>
        /// Starts the gate TCP server on a thread-pool task and returns at once; a second call
        /// cancels the earlier token first.
        /// </summary>
        private void StartListener()
        {
            try
            {
                if (ts != null)
                {
                    ts.Cancel();
                }
                ts = new CancellationTokenSource();
                var token = ts.Token;

                // Each accepted client goes to HandleClientAsync without being awaited, so several
                // gates are served at once while the loop returns to accepting. The token is
                // checked only after an accept completes, so a cancelled loop ends on the next
                // connection.
                Task.Run(async () =>
                {
                    // Binds port 4444 on every network interface; gate readers connect to this
                    // port.
                    int port = 4444;
                    listener = new TcpListener(IPAddress.Any, port);
                    listener.Start();
                    Log("StartListener", $"Server started on port {port}. Listening for connections...");

                    while (true)
                    {
                        TcpClient client = await listener.AcceptTcpClientAsync();
                        Log("StartListener", "Client connected.");
                        _ = HandleClientAsync(client);

                        if (token.IsCancellationRequested)
                        {
                            Log("StartListener", "Task cancelled");
                            break;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Log("StartListener", "Error occurred while starting the listener, please restart the application...", true, ex);
            }
        }

        /// <summary>
        /// Cancels the accept loop's token and stops the TcpListener. If StartListener never
        /// created the listener, the resulting exception is caught and logged.
        /// </summary>
        private void StopListener()
        {
            try
            {
                if (ts != null)
                {
                    ts.Cancel();
                }
                listener.Stop();
                Log("StopListener", "Event subscription mode enabled");
            }
            catch (Exception ex)
            {
                Log("StopListener", "Error occurred while stopping the listener, please restart the application...", true, ex);
            }
        }

        /// <summary>
        /// Serves one gate connection until it disconnects or fails. Each read is treated as one
        /// complete message, answered with one reply line, and its tags are then logged. The stream
        /// and client are closed in every case.
        /// </summary>
        async Task HandleClientAsync(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            byte[] buffer = new byte[1024];

            try
            {
                var serial_collection = _database.GetCollection<SerialModel>("a_item_serial");

                while (true)
                {
                    // Zero bytes means the gate has closed its side of the connection.
                    int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                    if (bytesRead == 0) 
                    {
                        Log("HandleClientAsync", "Client disconnected.");
                        break;
                    }

                    string message = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    Log("HandleClientAsync", $"Received: {message}");

                    string replyMessage = "";
                    // A message no longer than the 9-character prefix holds no EPC.
                    string epcMessage = message.Length > 9 ? message.Substring(9) : string.Empty;
                    // The EPCs are comma-separated, and a final item shorter than 24 characters
                    // (from a trailing comma or a cut-off entry) is dropped; only the last item is
                    // checked. Example: a 9-character prefix followed by E1,E2, with two
                    // 24-character EPCs splits into E1, E2 and an empty item, and the empty one is
                    // removed. A message of 9 characters or fewer gives a single empty item, which
                    // is removed, so the reply is just a newline.
                    List<string> epc_list = new List<string>(epcMessage.Split(","));
                    if (epc_list[epc_list.Count - 1].Length < 24)
                    {
                        epc_list.RemoveAt(epc_list.Count - 1);
                    }

                    List<Tuple<string, bool, bool, DateTime>> epc_listing = new List<Tuple<string, bool, bool, DateTime>>();
                    int count = 0;
                    // Builds one reply digit per EPC, in the order received: 0 tells the gate to
                    // alarm, 1 means no alarm.
                    foreach (string epc in epc_list)
                    {
                        bool alarm_triggered = false;
                        count++;

                        var filter = Builders<SerialModel>.Filter.Eq("Epc", epc);
                        // Looks up the tag by EPC; a tag not found in the collection never raises
                        // an alarm.
                        var productDocument = await serial_collection.FindAsync(filter).Result.FirstOrDefaultAsync();
                        if (productDocument != null)
                        {
                            Log("HandleClientAsync", $"EPC: {epc}, Received: {productDocument.IsReceived}, Sold: {productDocument.IsSold}");
                            // An alarm is raised only for a tag that is received into stock and
                            // not sold; a tag not yet received answers 1.
                            if (productDocument.IsReceived)
                            {
                                if (productDocument.IsSold)
                                {
                                    replyMessage += "1"; // 1 is sold and alarm not triggered
                                }
                                else
                                {
                                    replyMessage += "0"; // 0 is not sold and alarm triggered
                                    alarm_triggered = true;
                                }
                            }
                            else
                            {
                                replyMessage += "1"; // 1 is sold and alarm not triggered
                            }
                        }
                        else
                        {
                            replyMessage += "1"; // 1 is sold and alarm not triggered
                        }

                        // This one EPC still gets a reply digit but is left out of the anti-theft
                        // log.
                        if (epc != "30347A1200002D400006A953")
                        {
                            // Gate reads carry false as the second item, marking them as not
                            // coming from the event websocket, and are stamped with the local
                            // receive time.
                            epc_listing.Add(new Tuple<string, bool, bool, DateTime>(epc, false, alarm_triggered, DateTime.Now));
                        }

                        // Commas go only between digits. Example: answers for three tags give
                        // 1,0,1 followed by the newline.
                        if (count != epc_list.Count)
                        {
                            replyMessage += ",";
                        }
                    }

                    // The reply is one line, terminated by the platform newline.
                    replyMessage += Environment.NewLine;

                    byte[] replyBytes = Encoding.UTF8.GetBytes(replyMessage);
                    await stream.WriteAsync(replyBytes, 0, replyBytes.Length);
                    Log("HandleClientAsync", $"Reply sent to client: {replyMessage}");

                    // Each message's reads are stored once it is answered, not when the gate
                    // disconnects.
                    if (epc_listing.Any())
                    {
                        await AntiTheftLogging(epc_listing);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read, lookup or write failure ends this connection, and the finally block
                // then closes it.
                Log("AntiTheftLogging", $"Exception: {ex.Message}", true, ex);
            }
            finally
            {
                stream.Close();
                client.Close();
            }
        }

        /// <summary>
        /// Cancels any running subscription loop, then starts a new one on the thread pool and
        /// returns without waiting for it to connect. Connection errors are handled inside that
        /// loop, not here.
        /// </summary>
        public async Task StartEventSubscription()
        {
            try
            {
                if (ts_event != null)
                {
                    ts_event.Cancel();
                }
                ts_event = new CancellationTokenSource();

                Log("StartEventSubscription", $"Connecting to Nedap event websocket...");
                _ = Task.Run(() => StartEventSubscription(ts_event.Token));
            }
            catch (Exception ex)
            {
                Log("StartEventSubscription", $"Error occurred while connecting to Nedap event websocket, please restart the application...", true, ex);
            }
        }

        /// <summary>
        /// Keeps one websocket session going until cancelled: connect, authenticate, subscribe,
        /// then read until the connection ends. When ReceiveData returns normally the loop
        /// reconnects at once; after an exception it waits 5 seconds first.
        /// </summary>
        private async Task StartEventSubscription(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Initialize the ClientWebSocket
                    webSocket?.Dispose();
                    // A ClientWebSocket can be connected only once, so each attempt needs a fresh
                    // one.
                    webSocket = new ClientWebSocket();

                    // Connect to the Nedap websocket URL
                    await webSocket.ConnectAsync(new Uri($"ws://{_settingsService.AppSettings.EventWebSocketURL}/api/v2/events"), cancellationToken);

                    Log("StartEventSubscription", "Connected successfully to Nedap event websocket");
                    // Send authenticate command
                    NedapEventSubscribe authCommand = new NedapEventSubscribe
                    {
                        request = "authenticate",
                        token = _settingsService.AppSettings.EventWebSocketAuthToken
                    };
                    // Authenticate is sent before subscribe. SendCommand throws when the socket is
                    // not open, which sends this attempt to the retry branch.
                    await SendCommand(authCommand);
                    Log("StartEventSubscription", "Authenticated successfully to Nedap event websocket");

                    // Send subscribe command
                    NedapEventSubscribe subscribeCommand = new NedapEventSubscribe
                    {
                        request = "subscribe",
                        event_types = new string[] { "rfid_alarm" },
                        reference = "RefNo",
                        include_events_since = DateTime.UtcNow.ToString("o") // ISO 8601 format
                    };
                    // Asks only for rfid_alarm events since the moment of this attempt, given as a
                    // UTC round-trip timestamp.
                    await SendCommand(subscribeCommand);
                    Log("StartEventSubscription", "Subscribed successfully to Nedap event websocket");

                    // Start receiving data
                    await ReceiveData(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation during connect, send or receive ends up here, and the while
                    // condition then stops the loop.
                    Log("StartEventSubscription", "Connection attempt cancelled");
                }
                catch (Exception ex)
                {
                    Log("StartEventSubscription", $"Connection lost or failed: {ex.Message}. Retrying in {5} seconds...", true, ex);
                    // The delay takes the token, so cancelling also cuts the wait short.
                    await Task.Delay(TimeSpan.FromSeconds(5), cancellationToken);
                }
            }
        }

        /// <summary>
        /// Cancels the loop's token and disposes the shared websocket, which ends any pending
        /// receive.
        /// </summary>
        public async Task StopEventSubscription()
        {
            try
            {
                if (ts_event != null)
                {
                    ts_event.Cancel();
                }
                webSocket?.Dispose();
                Log("StopEventSubscription", "Event subscription mode disabled");

            }
            catch (Exception ex)
            {
                Log("StopEventSubscription", $"Error occurred while disconnecting to Nedap event websocket, please restart the application...", true, ex);
            }
        }

        /// <summary>
        /// Reads frames until the socket leaves the Open state or the server sends Close. Text
        /// frames are collected until EndOfMessage and then parsed as one RFIDObservationEvent;
        /// frames of other types are skipped.
        /// </summary>
        private async Task ReceiveData(CancellationToken cancellationToken)
        {
            var buffer = new byte[4096];
            // A message longer than the buffer, or sent in several frames, is put together here.
            var message = new MemoryStream();
            try
            {
                while (webSocket.State == WebSocketState.Open)
                {
                    var result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);

                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        message.Write(buffer, 0, result.Count);
                        if (!result.EndOfMessage)
                        {
                            continue;
                        }
                        string json = Encoding.UTF8.GetString(message.ToArray());
                        // Clears the buffer so the next message starts empty, including when this
                        // one fails to parse.
                        message.SetLength(0);
                        try
                        {
                            Log("ReceiveData", $"Received event data: {json}");

                            List<Tuple<string, bool, bool, DateTime>> epc_listing = new List<Tuple<string, bool, bool, DateTime>>();

                            // Every parsed event is logged as a triggered alarm, with both flags
                            // true, and its time is converted to local time for the counters.
                            RFIDObservationEvent rfid_event = JsonSerializer.Deserialize<RFIDObservationEvent>(json);
                            Log("ReceiveData", $"Event listing data: {JsonSerializer.Serialize(rfid_event)}");

                            if (rfid_event != null)
                            {
                                epc_listing.Add(new Tuple<string, bool, bool, DateTime>(rfid_event.epc, true, true, rfid_event.time.ToLocalTime())); // True triggered alarm; the reader sends UTC, the counters use local time
                            }

                            if (epc_listing.Any())
                            {
                                Log("ReceiveData", $"Epc: {JsonSerializer.Serialize(epc_listing)}");
                                await AntiTheftLogging(epc_listing);
                            }
                        }
                        catch (JsonException ex)
                        {
                            // A malformed message is logged and skipped, and the connection stays
                            // open.
                            Log("ReceiveData", $"JSON data parsing failed: {json}", true, ex);
                            continue;
                        }
                    }
                    else if (result.MessageType == WebSocketMessageType.Close)
                    {
                        Log("ReceiveData", "Connection has been closed by server");
                        break;
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Both catches end the read loop without rethrowing, so the caller's loop decides
                // whether to reconnect.
                Log("ReceiveData", "Data receiving cancelled.", true, ex);
            }
            catch (Exception ex)
            {
                Log("ReceiveData", "Data receiving error occured: " + ex.Message, true, ex);
            }
        }

        /// <summary>
        /// A command that cannot be sent throws, so the subscription fails and is tried again.
        /// </summary>
        private async Task SendCommand(NedapEventSubscribe command)
        {
            // The null-conditional check also covers a call made before any socket was created.
            if (webSocket?.State != WebSocketState.Open)
            {
                Log("SendCommand", "Not connected");
                throw new WebSocketException("Not connected");
            }

            try
            {
                var message = JsonSerializer.Serialize(command);
                var bytes = Encoding.UTF8.GetBytes(message);
                // Each command is sent as one complete text frame of UTF-8 JSON.
                await webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception ex)
            {
                Log("SendCommand", "Error sending command: " + ex.Message, true, ex);
                throw;
            }
        }

        /// <summary>
        /// Counts the alarms in a batch and stores every tag in it. CheckTimeReset runs first, so
        /// counts from an earlier day or hour are cleared before new ones are added. Callers pass
        /// only non-empty lists, so BulkWrite always gets at least one request. Any failure is
        /// logged and swallowed, so a failed write does not end the gate connection or the event
        /// loop.
        /// </summary>
        private async Task AntiTheftLogging(List<Tuple<string, bool, bool, DateTime>> epc_listing)
        {
            try
            {
                var jsonAntiTheftLoggingUpdate = new PelvilixJsonAntiTheftLoggingUpdate();

                lock (_counterLock)
                {
                    CheckTimeReset();
                }
                foreach (var epc in epc_listing)
                {
                    if (epc.Item3 == true)
                    {
                        lock (_counterLock)
                        {
                            _lastAlarm = epc.Item4;
                            // An alarm counts toward today only if its own timestamp is today, and
                            // toward the last hour only if its hour matches the current hour.
                            // Example: an event stamped 14:59 that is processed at 15:00 updates
                            // _lastAlarm and today's count, but not the hour count, which
                            // CheckTimeReset has just cleared.
                            if (epc.Item4.Date == DateTime.Today)
                            {
                                _todayTotalAlarm += 1;
                            }

                            if (epc.Item4.Hour == DateTime.Now.Hour)
                            {
                                _lastHourTotalAlarm += 1;
                            }
                        }
                    }

                    var epcDetail = epc.Item1;
                    var timestamp = epc.Item4;
                    var isAlarmTriggered = epc.Item3;
                    Log("AntiTheftLogging", $"Logging event for EPC: {epcDetail}, Alarm Triggered: {epc.Item3}, Timestamp: {timestamp}");

                    var newLog = new AntiTheftLog
                    {
                        StoreCode = _settingsService.AppSettings.StoreCode,
                        EPC = epcDetail,
                        IsAlarmTriggered = isAlarmTriggered,
                        CreatedDate = timestamp
                    };
                    jsonAntiTheftLoggingUpdate.Details.Add(newLog);
                }

                // The whole batch is written to the Mongo log as JSON before the insert.
                _logService.LogMongo("UpdateAntiTheftLogging", "eas", "", $"Incoming Post: {JsonSerializer.Serialize(jsonAntiTheftLoggingUpdate)}");

                var mongoAntiTheftLogData = new List<WriteModel<AntiTheftLogModel>>();
                var antiTheftCollection = _database.GetCollection<AntiTheftLogModel>("a_anti_theft_log");
                foreach (var data in jsonAntiTheftLoggingUpdate.Details)
                {
                    var mongoLog = new InsertOneModel<AntiTheftLogModel>(new AntiTheftLogModel
                    {
                        StoreCode = data.StoreCode,
                        Epc = data.EPC,
                        IsAlarmTriggered = data.IsAlarmTriggered,
                        CreatedDate = data.CreatedDate
                    });
                    mongoAntiTheftLogData.Add(mongoLog);
                }
                // Synchronous bulk insert of one document per tag in the batch.
                antiTheftCollection.BulkWrite(mongoAntiTheftLogData);
            }
            catch (Exception ex)
            {
                Log("AntiTheftLogging", ex.ToString(), true, ex);
            }
        }

        /// <summary>
        /// Writes to the alarm log, or for errors passes only the exception to the error log, not
        /// the message text. The message is then broadcast to every SignalR client as
        /// ReceiveAlarmLog, without awaiting the send.
        /// </summary>
        private void Log(string function, string message, bool isError = false, Exception ex = null)
        {
            if (isError == true)
            {
                _logService.LogAlarmError(function, ex);
            }
            else
            {
                _logService.LogAlarm(function, message);
            }

            _hubContext.Clients.All.SendAsync("ReceiveAlarmLog", message);
        }

        /// <summary>
        /// Called under _counterLock. Resets today's count when the calendar date changes and the
        /// hour count when the hour-of-day number changes; the two checks are independent of each
        /// other.
        /// </summary>
        private void CheckTimeReset()
        {
            var datetimeNow = DateTime.Now;

            if (datetimeNow.Date != _currentDay.Date)
            {
                _todayTotalAlarm = 0;
                _currentDay = datetimeNow.Date;
            }

            if (datetimeNow.Hour != _currentHour.Hour)
            {
                _lastHourTotalAlarm = 0;
                _currentHour = datetimeNow;
            }
        }

        /// <summary>
        /// Returns a snapshot of the two counters and the last alarm time; nothing in it is
        /// awaited.
        /// </summary>
        public async Task<AlarmServiceInformation> CheckAlarmServiceStatus()
        {
            AlarmServiceInformation result = new AlarmServiceInformation();
            result.TodayTotalAlarm = _todayTotalAlarm;
            result.LastHourTotalAlarm = _lastHourTotalAlarm;
            result.LastAlarm = _lastAlarm;
            return result;
        }
    }
}
