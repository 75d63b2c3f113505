/*
 * Runs the service program as its own process for the "Service" test collection and sets up
 * everything it talks to. InitializeAsync starts the MongoDB stub, the line-reader device, the
 * reader and gate event stubs, and the cloud stub, whose data points the stations' readers at
 * those stubs. It then stores the app settings, launches the service, and waits until both readers
 * are connected and the first cloud sync has happened. Tests reach the service through Http, Get
 * and WaitFor, and inspect Db and Cloud directly. DisposeAsync kills the service, then stops the
 * stubs.
 */
using CloudStub;
using JsonDataClass.Mongo;
using Microsoft.AspNetCore.Builder;
using MongoDB.Driver;
using MongoStub;
using NedapStub;
using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;

namespace IxnoTec.Tests
{
    /// <summary>
    /// Tests marked with this collection share one fixture instance, and xUnit does not run them in
    /// parallel with each other.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>
    /// The service program as its users run it, on the stand-ins: MongoDB on 127.0.0.1:27017 and
    /// the cloud on localhost:80 (both fixed by the service), a Zebra-type reader device, a Nedap
    /// reader and a Nedap gate. The service process runs in Singapore time, the zone its sync
    /// converts to and the cloud stand-in keeps.
    /// </summary>
    public class ServiceFixture : IAsyncLifetime
    {
        public const string NedapToken = "nedap-token";
        public const string StoreCode = "WH01";
        /// <summary>
        /// The sync time starts at this value, so the first cloud sync shows as a change away from
        /// it.
        /// </summary>
        private static readonly DateTime NeverSynced = new DateTime(2000, 1, 1);
        /// <summary>
        /// Holds the service's stdout and stderr, locked because lines arrive on other threads;
        /// WaitFor includes it in its timeout message.
        /// </summary>
        private readonly StringBuilder _output = new StringBuilder();
        private Process _service;
        private WebApplication _cloudApp;

        public MongoServerStub Mongo { get; private set; }
        public IMongoDatabase Db { get; private set; }
        public CloudData Cloud { get; private set; }
        public ReaderDevice Zebra { get; private set; }
        public WebApplication NedapReader { get; private set; }
        public WebApplication NedapGate { get; private set; }
        public string ServiceUrl { get; private set; }
        public HttpClient Http { get; private set; }
        public string Output { get { lock (_output) { return _output.ToString(); } } }

        /// <summary>
        /// Uses the same credentials the stub is started with, authenticating against admin.
        /// </summary>
        public static IMongoDatabase Connect(int port = 27017)
        {
            var url = new MongoUrlBuilder
            {
                Server = new MongoServerAddress("127.0.0.1", port),
                Username = "<mongo-username>",
                Password = "<mongo-password>",
                DatabaseName = "Antz",
                AuthenticationSource = "admin"
            };
            return new MongoClient(url.ToString()).GetDatabase("Antz");
        }

        public async Task InitializeAsync()
        {
            Mongo = new MongoServerStub(27017, "<mongo-username>", "<mongo-password>");
            Mongo.Start();
            Db = Connect();

            // Picks a free port and starts listening at once, so its port can go into the cloud
            // data below.
            Zebra = new ReaderDevice();
            NedapReader = NedapStubServer.Create("http://127.0.0.1:0", null);
            await NedapReader.StartAsync();
            NedapGate = NedapStubServer.Create("http://127.0.0.1:0", NedapToken);
            await NedapGate.StartAsync();

            Cloud = CloudData.Load(CloudData.DefaultFile, save: false);
            Cloud.Change(d =>
            {
                // Reader sync is set low so status passes come often enough for ReaderTests. The
                // last sync time is set to NeverSynced, so the wait below can tell when the first
                // sync has run.
                d.Settings.CloudSyncTime = 3600;
                d.Settings.ReaderSyncTime = 1;
                d.Settings.SyncTime = NeverSynced;
                // The first reader of the first station goes to the line device, and the second to
                // the event reader stub.
                d.Stations[0].ReaderList[0].IPAddress = $"127.0.0.1:{Zebra.Port}";
                d.Stations[0].ReaderList[1].IPAddress = Address(NedapReader);
            });
            _cloudApp = CloudStubServer.Create("http://localhost:80", Cloud);
            await _cloudApp.StartAsync();

            // The settings that only the desktop app writes.
            await Db.GetCollection<AppSettings>("a_app_settings").InsertOneAsync(new AppSettings
            {
                Username = "store01",
                Password = "store01-pass",
                ServerHost = "localhost",
                ServerPort = 80,
                StoreCode = StoreCode,
                EventWebSocketURL = Address(NedapGate),
                EventWebSocketAuthToken = NedapToken,
                EnableEventSubscription = true
            });

            // Started only after every stub is listening and the settings are stored.
            StartService();
            // Started when the readers are connected and the first cloud sync has finished.
            await WaitFor(async () => (await Get<List<StationDto>>("api/stations"))?.SelectMany(s => s.Readers).Count(r => r.IsConnected) == 2, 60);
            await WaitFor(() => Task.FromResult(Cloud.Read(d => d.Settings.SyncTime) != NeverSynced), 60);
        }

        private void StartService()
        {
            string root = AppContext.BaseDirectory;
            // Walks up from the test output directory until the solution file is found. TrimEnd
            // makes GetDirectoryName step up one level, for example ".../net10.0/" becomes
            // ".../net10.0" and then ".../bin/Debug".
            while (!File.Exists(Path.Combine(root, "IxnoTec.slnx")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }
            // tests/IxnoTec.Tests/bin/<Configuration>/net10.0/
            string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            string dir = Path.Combine(root, "004_Service", "bin", configuration, "net10.0");
            int port = FreePort();
            ServiceUrl = $"http://127.0.0.1:{port}/";
            Http = new HttpClient { BaseAddress = new Uri(ServiceUrl), Timeout = TimeSpan.FromSeconds(60) };

            var start = new ProcessStartInfo("dotnet", Path.Combine(dir, "IxnoTec.Service.dll"))
            {
                WorkingDirectory = dir,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // A double underscore in an environment variable name maps to the ServerConfig:Port
            // configuration key.
            start.Environment["ServerConfig__Port"] = port.ToString();
            start.Environment["TZ"] = "Asia/Singapore";
            _service = Process.Start(start);
            // Handlers are attached before BeginOutputReadLine and BeginErrorReadLine start the
            // reads, so no output line is missed.
            _service.OutputDataReceived += (_, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _service.ErrorDataReceived += (_, e) => { lock (_output) { _output.AppendLine(e.Data); } };
            _service.BeginOutputReadLine();
            _service.BeginErrorReadLine();
        }

        public async Task DisposeAsync()
        {
            if (_service != null && !_service.HasExited)
            {
                // Kills the whole process tree, not just the dotnet host.
                _service.Kill(true);
                await _service.WaitForExitAsync();
            }
            await _cloudApp.StopAsync();
            await NedapReader.StopAsync();
            await NedapGate.StopAsync();
            Zebra.Dispose();
            Mongo.Dispose();
        }

        /// <summary>
        /// Returns default when the request throws HttpRequestException, which covers a service
        /// that is not listening and a non-success status. Other errors, such as bad JSON or a
        /// timeout, still propagate.
        /// </summary>
        public async Task<T> Get<T>(string path)
        {
            try
            {
                return await Http.GetFromJsonAsync<T>(path);
            }
            catch (HttpRequestException)
            {
                return default;
            }
        }

        /// <summary>
        /// Polls a condition every 200 ms; fails with the service's output after the timeout.
        /// </summary>
        public async Task WaitFor(Func<Task<bool>> condition, int seconds = 20)
        {
            // The condition is checked before the deadline, so it gets one more try after time
            // runs out before the timeout is thrown.
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!await condition())
            {
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException("Condition not met. Service output:\n" + Output);
                }
                await Task.Delay(200);
            }
        }

        public static string Address(WebApplication app)
        {
            // Authority gives host:port, the form used in the cloud data and in event URLs.
            return new Uri(app.Urls.First()).Authority;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port is released before returning, so it is only free until something else binds
            // it.
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The shape of the api/stations JSON, with only the fields the tests read.
        /// </summary>
        public class StationDto
        {
            public string StationName { get; set; }
            public List<ReaderDto> Readers { get; set; }
        }

        public class ReaderDto
        {
            public string ReaderName { get; set; }
            public bool IsNedap { get; set; }
            public bool IsConnected { get; set; }
        }
    }

    /// <summary>
    /// Plays a Zebra-type reader: accepts the reader link's connections and sends them lines.
    /// </summary>
    public class ReaderDevice : IDisposable
    {
        /// <summary>
        /// Locked because the accept loop adds clients while Send, Stop and Connections go through
        /// the list.
        /// </summary>
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;

        public ReaderDevice()
        {
            Port = ServiceFixture.FreePort();
            Start();
        }

        public int Port { get; }

        public void Start()
        {
            // Each Start binds a new listener on the same Port, so the device can be restarted
            // after Stop.
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            // The accept loop runs in the background and ends when the listener stops, because the
            // pending accept then throws and the catch swallows it.
            _ = Accept(_listener);
        }

        private async Task Accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    lock (_clients)
                    {
                        _clients.Add(client);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// TcpClient.Connected reflects the last socket operation, so a peer that has gone may
        /// still count until a write fails.
        /// </summary>
        public int Connections { get { lock (_clients) { return _clients.Count(c => c.Connected); } } }

        public void Send(params string[] lines)
        {
            // Lines are joined with "\n" and one more is added, so every line, the last included,
            // is terminated.
            byte[] bytes = Encoding.UTF8.GetBytes(string.Join("\n", lines) + "\n");
            lock (_clients)
            {
                foreach (var client in _clients.Where(c => c.Connected))
                {
                    client.GetStream().Write(bytes);
                }
            }
        }

        public void Stop()
        {
            // Closes the listener and then every accepted client, so connected readers see their
            // link end. The list is cleared so a later Start begins empty.
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
