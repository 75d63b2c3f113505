/*
 * Checks the status and version endpoints of the running service, then builds a LocalCore against
 * the same fixture to reach the cloud the way the desktop app does. The version tests compare
 * answers with the fixture's cloud data through Cloud.Read, so they follow whatever version that
 * data holds. The desktop version test copies the settings document the service stored, so it
 * calls with the service's token instead of logging in itself.
 */
using IxnoTec.Core.Models;
using JsonDataClass;
using MongoDB.Driver;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S11 server status and S12 version through the running service, and what the desktop app
    /// calls in the core (U2, U4, U5).
    /// </summary>
    [Collection("Service")]
    public class StatusTests
    {
        private readonly ServiceFixture _service;

        public StatusTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task Status_reports_each_part_and_the_service_process()
        {
            var status = await _service.Get<ServerInformation>("api/checkstatus");

            // status.Message is the assertion message, shown only if Success is false.
            Assert.True(status.Success, status.Message);
            Assert.Equal("Running", status.ServiceStatus);
            Assert.Equal("Connected", status.CloudStatus);
            Assert.Equal("Connected", status.LocalStatus);
            Assert.Equal("Connected", status.MongoStatus);
            Assert.Equal("Connected", status.EasStatus);
            // Nothing listens on the MQTT port here.
            Assert.Equal("Disconnected", status.MqttStatus);
            // Uptime and memory only have to be positive, since their exact values depend on the
            // test process.
            Assert.True(status.Uptime > TimeSpan.Zero);
            Assert.True(status.MemoryUsage > 0);
        }

        [Fact]
        public async Task Version_is_the_cloud_answer()
        {
            var version = await _service.Get<JsonVersionResponse>("api/getversion");

            Assert.True(version.Success);
            Assert.Equal(_service.Cloud.Read(d => d.Version.Version), version.Version);
            Assert.Equal(_service.Cloud.Read(d => d.Version.DownloadUrl), version.DownloadUrl);
        }

        [Fact]
        public async Task The_desktop_asks_the_version_with_the_token_the_service_stored()
        {
            using var core = new LocalCore(_service);
            // Single throws unless the service stored exactly one settings document.
            core.Settings.AppSettings = _service.Db.GetCollection<JsonDataClass.Mongo.AppSettings>("a_app_settings").Find(FilterDefinition<JsonDataClass.Mongo.AppSettings>.Empty).Single();

            var version = await core.Api.GetVersion();

            Assert.True(version.Success);
            Assert.Equal(_service.Cloud.Read(d => d.Version.Version), version.Version);
        }

        [Fact]
        public async Task The_desktop_checks_a_login()
        {
            using var core = new LocalCore(_service);

            // CheckLogin takes host, port, user and password. One call with the right password and
            // one with a wrong one must give opposite results.
            Assert.True((await core.Api.CheckLogin("localhost", 80, "store01", "store01-pass")).Success);
            Assert.False((await core.Api.CheckLogin("localhost", 80, "store01", "wrong")).Success);
            // Neither check stores anything: AppSettings is still null after both logins.
            Assert.Null(core.Settings.AppSettings);
        }
    }
}
