/*
 * Turns one reader connection into TagModel arrays raised through TagRead, and reports connecting
 * and disconnecting through ConnectStatus and DisconnectStatus. Connect waits briefly for
 * ReaderName and ConnectStatus, then takes the Zebra or the Nedap path by IsNedap. Zebra reads
 * arrive through ReaderLink's TagsReceived callback and are filtered by AntennaList. Nedap reads
 * come from the loop in ReceiveNedap and are reported under the reader's own name. Both paths set
 * IsConnected, which CheckAntennaStatus reads.
 */
using IxnoTec.Core.Services;
using JsonDataClass.Pelvilix;
using Symbol.RFID3;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace IxnoTec.Core.Models
{
    /// <summary>
    /// One live RFID reader. A Zebra-type reader is reached through its SDK link, a Nedap reader
    /// through its event websocket. The constructor only starts connecting on a background task,
    /// because the caller sets the name and antennas and attaches the events after it returns.
    /// </summary>
    public class ReaderModel
    {
        private readonly LogService _logService;
        /// <summary>
        /// Set only after ConnectAsync succeeds and the handlers are attached; it stays null for a
        /// Nedap reader and after a failed connect.
        /// </summary>
        private ReaderLink _link;
        /// <summary>
        /// A new socket is made on each Nedap connect and disposed when that connect ends.
        /// </summary>
        private ClientWebSocket _webSocket;

        public ReaderModel(string ipAddress, bool isNedap, LogService logService)
        {
            IPAddress = ipAddress;
            IsNedap = isNedap;
            _logService = logService;
            // Connect catches the failures of both connect paths and logs them, so the discarded
            // task does not carry a fault out.
            _ = Task.Run(Connect);
        }

        public int ReaderId { get; set; }
        public string ReaderName { get; set; }
        public string Station { get; set; }
        public string IPAddress { get; set; }
        public List<AntennaModel> AntennaList { get; set; } = new List<AntennaModel>();
        public bool IsNedap { get; set; }
        public bool IsConnected { get; set; }
        public bool ReaderOfflineNotified { get; set; }

        /// <summary>
        /// These events are raised from the connect task or from ReaderLink callbacks, not from the
        /// thread that built the reader, so a UI handler may have to marshal to its own thread.
        /// </summary>
        public event Action<TagModel[]> TagRead;
        public event Action<string> ConnectStatus;
        public event Action<bool> DisconnectStatus;

        /// <summary>
        /// Sets each antenna's IsConnected from the reader (all false while the reader is not
        /// connected) and returns the antenna list. A Nedap reader's list is returned as it is.
        /// </summary>
        public List<AntennaModel> CheckAntennaStatus()
        {
            // A null list counts as empty, so the method never returns null.
            var antennas = AntennaList ?? new List<AntennaModel>();
            if (!IsNedap)
            {
                // Reads _link once, so the null check and the call use the same link.
                var link = _link;
                foreach (AntennaModel antenna in antennas)
                {
                    antenna.IsConnected = IsConnected && link != null && link.IsAntennaConnected(antenna.AntennaId);
                }
            }
            return antennas;
        }

        private async Task Connect()
        {
            // Let the constructor's caller run on first: it sets the name, which the Nedap
            // subscription and the logs use, and attaches the events, ConnectStatus last.
            await Task.Yield();
            // Waits at most 100 times 10 ms, about one second, and then connects anyway. A
            // subscriber that attaches later misses the first ConnectStatus.
            for (int i = 0; i < 100 && (ReaderName == null || ConnectStatus == null); i++)
            {
                await Task.Delay(10);
            }

            try
            {
                if (IsNedap)
                {
                    await ConnectNedap();
                }
                else
                {
                    await ConnectZebra();
                }
            }
            catch (Exception ex)
            {
                _logService.LogReaderError($"Connect {ReaderName} ({IPAddress})", ex);
                // Any failure in either path, including the 5-second connect timeout, is logged
                // and reported as a disconnect. Nothing in this class tries again.
                SetDisconnected();
            }
        }

        private void SetConnected()
        {
            // IsConnected is set before the event, so a handler that reads it sees true.
            IsConnected = true;
            _logService.LogReader("ReaderModel", $"{ReaderName} ({IPAddress}) connected");
            Deliver("ConnectStatus", () => ConnectStatus?.Invoke(ReaderName));
        }

        private void SetDisconnected()
        {
            IsConnected = false;
            _logService.LogReader("ReaderModel", $"{ReaderName} ({IPAddress}) disconnected");
            Deliver("DisconnectStatus", () => DisconnectStatus?.Invoke(false));
        }

        private void RaiseTagRead(TagModel[] tags)
        {
            Deliver("TagRead", () => TagRead?.Invoke(tags));
        }

        private void Deliver(string name, Action raise)
        {
            try
            {
                // Runs all handlers inside the try, so an exception from a subscriber is logged
                // under the event's name and does not reach the Zebra callback or the Nedap
                // receive loop. A throwing subscriber also skips the subscribers after it.
                raise();
            }
            catch (Exception ex)
            {
                _logService.LogReaderError($"{name} handler of {ReaderName}", ex);
            }
        }

        #region ZEBRA

        private async Task ConnectZebra()
        {
            // The address is "host" or "host:port".
            string host = IPAddress;
            int port = ReaderLink.DefaultPort;
            int colon = IPAddress.LastIndexOf(':');
            // colon > 0 skips a leading colon. For example "host:1234" gives host "host" and port
            // 1234, while "host" alone keeps DefaultPort.
            if (colon > 0 && int.TryParse(IPAddress.Substring(colon + 1), out int parsed))
            {
                host = IPAddress.Substring(0, colon);
                port = parsed;
            }

            var link = new ReaderLink(host, port);
            // The token is cancelled after 5 seconds, which limits how long the connect can take.
            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
            {
                await link.ConnectAsync(timeout.Token);
            }
            // The handlers are attached and _link is stored before SetConnected, and reading
            // starts last, so ConnectStatus comes before the first TagRead.
            link.TagsReceived += Link_TagsReceived;
            link.ConnectionLost += Link_ConnectionLost;
            _link = link;
            SetConnected();
            link.StartReading();
        }

        private void Link_TagsReceived(TagReport[] reports)
        {
            // A null antenna list drops every report.
            var antennas = AntennaList ?? new List<AntennaModel>();
            var tags = new List<TagModel>();
            foreach (TagReport report in reports)
            {
                // Only enabled antennas of this reader's list read; the rest are dropped.
                var antenna = antennas.FirstOrDefault(x => x.AntennaId == report.Antenna);
                if (antenna == null || !antenna.IsEnabled)
                {
                    continue;
                }
                // Each report becomes one tag with COUNT 1, stamped with the local time of
                // arrival.
                tags.Add(new TagModel
                {
                    EPC = report.Epc,
                    READER = ReaderName,
                    ANTENNA = report.Antenna,
                    AntennaName = antenna.Name,
                    COUNT = 1,
                    RSSI = report.Rssi,
                    SeenTime = DateTime.Now,
                    IsNedap = false
                });
            }
            // A batch in which every report was dropped raises nothing.
            if (tags.Count > 0)
            {
                RaiseTagRead(tags.ToArray());
            }
        }

        private void Link_ConnectionLost(string reason)
        {
            _logService.LogReader("ReaderModel", $"{ReaderName} ({IPAddress}) connection lost: {reason}");
            // _link is not cleared here, so CheckAntennaStatus depends on IsConnected being false
            // to report the antennas as off.
            SetDisconnected();
        }

        #endregion

        #region NEDAP

        private async Task ConnectNedap()
        {
            _webSocket = new ClientWebSocket();
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5)))
                {
                    await _webSocket.ConnectAsync(new Uri($"ws://{IPAddress}/api/v2/events"), timeout.Token);
                }

                // The reader has no token setting, so it authenticates with an empty token.
                await SendCommand(new NedapEventSubscribe
                {
                    request = "authenticate",
                    token = ""
                });
                // Asks for rfid_observation events since the current UTC time, in the round-trip
                // "o" format, with the reader name as the reference.
                await SendCommand(new NedapEventSubscribe
                {
                    request = "subscribe",
                    event_types = new string[] { "rfid_observation" },
                    reference = ReaderName,
                    include_events_since = DateTime.UtcNow.ToString("o")
                });
                // Connected is reported once both commands are sent. Their replies are not awaited
                // here; they arrive in ReceiveNedap and are logged there.
                SetConnected();
                await ReceiveNedap();
            }
            finally
            {
                _webSocket.Dispose();
            }
            // This line runs only when the receive loop returns. An exception skips it, but
            // Connect's catch then calls SetDisconnected, so a disconnect is reported once either
            // way.
            SetDisconnected();
        }

        private async Task SendCommand(NedapEventSubscribe command)
        {
            // System.Text.Json keeps the property names as written, so the lower-case names go out
            // unchanged. The whole command is sent as one text frame.
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(command));
            await _webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        private async Task ReceiveNedap()
        {
            // Frames collect in message until EndOfMessage, so a message larger than the buffer is
            // rebuilt whole before parsing. For example, 5000 bytes can arrive as 4096 and then
            // 904.
            var buffer = new byte[4096];
            var message = new MemoryStream();
            while (_webSocket.State == WebSocketState.Open)
            {
                var result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    _logService.LogReader("ReaderModel", $"{ReaderName} event websocket closed by the reader");
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }

                string json = Encoding.UTF8.GetString(message.ToArray());
                // Emptied after each complete message, so the next message starts clean.
                message.SetLength(0);
                RFIDObservationEvent observation;
                try
                {
                    // The default deserializer matches names case-sensitively, which is why the
                    // event class uses lower-case names. A missing time leaves the default value.
                    observation = JsonSerializer.Deserialize<RFIDObservationEvent>(json);
                }
                catch (JsonException ex)
                {
                    _logService.LogReaderError($"ReceiveNedap {ReaderName}: {json}", ex);
                    continue;
                }

                // Replies such as the subscription acknowledgement carry no EPC.
                if (observation == null || string.IsNullOrEmpty(observation.epc))
                {
                    _logService.LogReader("ReaderModel", $"{ReaderName} event websocket: {json}");
                    continue;
                }
                // A Nedap event has no antenna, so ANTENNA is 0 and AntennaName holds the reader's
                // name. A missing time falls back to DateTime.Now; otherwise the time is converted
                // to local time, matching the Zebra path.
                RaiseTagRead(new TagModel[]
                {
                    new TagModel
                    {
                        EPC = observation.epc,
                        READER = ReaderName,
                        ANTENNA = 0,
                        AntennaName = new List<string> { ReaderName },
                        COUNT = 1,
                        SeenTime = observation.time == default ? DateTime.Now : observation.time.ToLocalTime(),
                        IsNedap = true
                    }
                });
            }
        }

        #endregion
    }
}
