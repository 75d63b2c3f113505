// Stand-in for the Zebra-type reader SDK (Symbol.RFID3) used by IxnoTec.Core.Models.ReaderModel:
// a TCP link to the reader that reads text lines. "EPC,antenna,rssi" is a tag read and
// "ANTENNA,<n>,ON|OFF" an antenna status; antennas count as connected until told otherwise.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net.Sockets;
using System.Text;

namespace Symbol.RFID3
{
    public class TagReport
    {
        public string Epc { get; set; }
        public ushort Antenna { get; set; }
        public double Rssi { get; set; }
    }

    public class ReaderLink
    {
        public const int DefaultPort = 5084;

        private readonly ConcurrentDictionary<ushort, bool> _antennas = new ConcurrentDictionary<ushort, bool>();
        private readonly string _host;
        private readonly int _port;
        private TcpClient _client;
        private int _closed;

        public ReaderLink(string host, int port)
        {
            _host = host;
            _port = port;
        }

        private bool IsConnected => _client != null && _closed == 0;

        /// <summary>Tag lines that arrived together, in order.</summary>
        public event Action<TagReport[]> TagsReceived;
        /// <summary>Raised once when the link ends (end of stream or error), with the reason.</summary>
        public event Action<string> ConnectionLost;

        /// <summary>Opens the TCP connection. Nothing is read until StartReading.</summary>
        public async Task ConnectAsync(CancellationToken cancellationToken)
        {
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(_host, _port, cancellationToken);
            }
            catch
            {
                client.Dispose();
                throw;
            }
            _client = client;
        }

        public void StartReading()
        {
            _ = Task.Run(ReadLoop);
        }

        public bool IsAntennaConnected(ushort antenna)
        {
            return IsConnected && _antennas.GetValueOrDefault(antenna, true);
        }

        private async Task ReadLoop()
        {
            string reason = "end of stream";
            try
            {
                var stream = _client.GetStream();
                var buffer = new byte[4096];
                var pending = new StringBuilder();
                int count;
                while ((count = await stream.ReadAsync(buffer)) > 0)
                {
                    pending.Append(Encoding.UTF8.GetString(buffer, 0, count));
                    string text = pending.ToString();
                    int end = text.LastIndexOf('\n');
                    if (end < 0)
                    {
                        continue;
                    }
                    pending.Clear().Append(text, end + 1, text.Length - end - 1);

                    var reports = new List<TagReport>();
                    foreach (string line in text.Substring(0, end).Split('\n'))
                    {
                        ParseLine(line.Trim(), reports);
                    }
                    if (reports.Count > 0)
                    {
                        TagsReceived?.Invoke(reports.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                reason = ex.Message;
            }
            Lost(reason);
        }

        private void ParseLine(string line, List<TagReport> reports)
        {
            string[] parts = line.Split(',');
            if (parts.Length != 3 || !ushort.TryParse(parts[1].Trim(), out ushort antenna))
            {
                return;
            }
            if (parts[0].Trim().Equals("ANTENNA", StringComparison.OrdinalIgnoreCase))
            {
                _antennas[antenna] = !parts[2].Trim().Equals("OFF", StringComparison.OrdinalIgnoreCase);
            }
            else if (parts[0].Trim().Length > 0 && double.TryParse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double rssi))
            {
                reports.Add(new TagReport { Epc = parts[0].Trim(), Antenna = antenna, Rssi = rssi });
            }
        }

        private void Lost(string reason)
        {
            if (_client == null || Interlocked.Exchange(ref _closed, 1) == 1)
            {
                return;
            }
            _client.Dispose();
            ConnectionLost?.Invoke(reason);
        }
    }
}
