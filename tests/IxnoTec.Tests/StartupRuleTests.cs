/*
 * Builds a LocalCore outside the running service to check three things: the login retry in
 * StartupPipeline, the token refresh that happens inside an ordinary API call, and how the
 * settings document is written. The retry test gives the pipeline a wrong password and then
 * cancels it. The refresh test walks one session from a refresh through a refused refresh to a
 * fresh login. The write test checks that two writes leave one document.
 */
using IxnoTec.Core.Models;
using IxnoTec.Service;
using JsonDataClass.Mongo;
using Microsoft.Extensions.Options;
using MongoDB.Driver;

namespace IxnoTec.Tests
{
    /// <summary>
    /// The rules S1 rests on: the login retry, the token check before each cloud call and the
    /// settings document.
    /// </summary>
    [Collection("Service")]
    public class StartupRuleTests
    {
        private readonly ServiceFixture _service;

        public StartupRuleTests(ServiceFixture service)
        {
            _service = service;
        }

        [Fact]
        public async Task A_wrong_password_is_retried_and_never_starts_the_services()
        {
            using var core = new LocalCore();
            var config = Options.Create(new ServerConfig { Host = "localhost", Scheme = "http", Username = "store01", Password = "wrong" });
            // The reader, sync and alarm services are only reached after a successful login.
            var pipeline = new StartupPipeline(core.Api, null, null, null, core.Logs, config);
            using var stop = new CancellationTokenSource();

            var start = pipeline.StartAsync(stop.Token);
            // After 6 s the start task must still be pending and no settings may be stored. That
            // holds only if a failed login neither completes the start nor throws out of it.
            await Task.Delay(TimeSpan.FromSeconds(6));

            Assert.False(start.IsCompleted);
            Assert.Null(core.Settings.AppSettings);
            // A stop request ends the retry.
            stop.Cancel();
            // WaitAsync caps the wait at 10 s, so a loop that ignores the token fails with
            // TimeoutException instead of hanging. ThrowsAnyAsync also accepts
            // TaskCanceledException as a subclass.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => start.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task A_token_near_its_end_is_refreshed_and_a_failed_refresh_logs_in_again()
        {
            using var core = new LocalCore();
            Assert.True((await core.Api.ApiLogin("store01", "store01-pass")).Success);
            // The credentials are set so the fallback login later in this test has a stored user
            // and password to use.
            core.Settings.AppSettings.Username = "store01";
            core.Settings.AppSettings.Password = "store01-pass";

            // Within 5 minutes of ValidTill: the refresh token is used.
            string first = core.Settings.AppSettings.Token;
            string refresh = core.Settings.AppSettings.RefreshToken;
            // Four minutes left is inside the 5-minute window, so GetVersion must refresh first.
            // New token, new refresh token and a ValidTill over 30 minutes out show the refresh
            // replaced all three.
            core.Settings.AppSettings.ValidTill = DateTime.UtcNow.AddMinutes(4);
            Assert.True((await core.Api.GetVersion()).Success);
            Assert.NotEqual(first, core.Settings.AppSettings.Token);
            Assert.NotEqual(refresh, core.Settings.AppSettings.RefreshToken);
            Assert.True(core.Settings.AppSettings.ValidTill > DateTime.UtcNow.AddMinutes(30));

            // A refused refresh falls back to a login with the stored user.
            string second = core.Settings.AppSettings.Token;
            // An unknown refresh token with an expiry already past leaves the login as the only
            // way to get a valid token.
            core.Settings.AppSettings.RefreshToken = "unknown";
            core.Settings.AppSettings.ValidTill = DateTime.UtcNow.AddMinutes(-1);
            Assert.True((await core.Api.GetVersion()).Success);
            Assert.NotEqual(second, core.Settings.AppSettings.Token);
            // The token is checked against the fixture's cloud, which has to have issued it.
            Assert.True(_service.Cloud.IsValidToken(core.Settings.AppSettings.Token));
        }

        [Fact]
        public async Task WriteAsync_inserts_into_an_empty_collection_and_replaces_the_stored_document()
        {
            using var core = new LocalCore();
            var collection = core.Db.GetCollection<AppSettings>("a_app_settings");

            core.Settings.AppSettings = new AppSettings { Username = "store01", StoreCode = "A" };
            await core.Settings.WriteAsync();
            core.Settings.AppSettings.StoreCode = "B";
            await core.Settings.WriteAsync();

            var stored = collection.Find(Builders<AppSettings>.Filter.Empty).ToList();
            // Assert.Single fails if the second write inserted a new document, and StoreCode B
            // shows that the second write replaced the first.
            Assert.Equal("B", Assert.Single(stored).StoreCode);
        }
    }
}
