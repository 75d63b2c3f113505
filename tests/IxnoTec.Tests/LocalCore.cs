using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using MongoStub;

namespace IxnoTec.Tests
{
    /// <summary>
    /// The core services built in this process as the service builds them, on a MongoDB stand-in
    /// of their own (so the running service's settings stay untouched) and the fixture's cloud.
    /// </summary>
    public class LocalCore : IDisposable
    {
        private readonly MongoServerStub _mongo;

        public LocalCore(ServiceFixture service = null)
        {
            _mongo = new MongoServerStub(0, "<mongo-username>", "<mongo-password>");
            _mongo.Start();
            Db = ServiceFixture.Connect(_mongo.Port);
            Config = new ServerConfig
            {
                Host = "localhost",
                Scheme = "http",
                Local = "127.0.0.1",
                Port = service == null ? "5080" : new Uri(service.ServiceUrl).Port.ToString(),
                Username = "store01",
                Password = "store01-pass"
            };
            Settings = new SettingsService(Db);
            Logs = new LogService(Db);
            Api = new ApiService(Settings, new SignalRService(Settings), Logs, Options.Create(Config));
            Api.Initialize().Wait();
        }

        public IMongoDatabase Db { get; }
        public ServerConfig Config { get; }
        public SettingsService Settings { get; }
        public LogService Logs { get; }
        public ApiService Api { get; }

        public void Dispose()
        {
            _mongo.Dispose();
        }
    }
}
