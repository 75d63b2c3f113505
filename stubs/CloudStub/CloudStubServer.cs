// Stands in for the company's cloud API so the service can run and be tested on this machine.
// The routes and answers are written from what ApiService and SignalRService send and read.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using IxnoTec.Core.Models;
using JsonDataClass;
using JsonDataClass.Sync;
using Microsoft.AspNetCore.SignalR;

namespace CloudStub
{
    public static class CloudStubServer
    {
        private static readonly JsonSerializerOptions Wire = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        /// <summary>
        /// Builds the stand-in listening on url (e.g. "http://localhost:80"); the caller starts
        /// and stops it.
        /// </summary>
        public static WebApplication Create(string url, CloudData data)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddSingleton(data);
            builder.Services.AddSignalR();

            var app = builder.Build();
            app.Use(async (ctx, next) =>
            {
                if (NeedsToken(ctx.Request.Path) && !HasValidToken(ctx, data))
                {
                    ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    return;
                }
                await next();
            });

            app.MapGet("/", () => Results.Text("Cloud API stand-in"));
            app.MapGet("/stub/state", () => Results.Text(data.ToJson(), "application/json"));
            app.MapPost("/Api/V3/Authenticate/MiddlewareLogin", ctx => Login(ctx, data));
            app.MapPost("/Api/V3/Authenticate/RefreshToken", ctx => Refresh(ctx, data));
            app.MapGet("/Api/V2/rfid/Reader/GetRFIDStations2", () =>
                Answer(data.Read(d => new RfidStationResp { Success = true, Stations = d.Stations.ToList() })));
            app.MapPost("/Api/V2/MarkSold/GetInformationBySerials", ctx => SerialInformation(ctx, data));
            app.MapGet("/Api/V3/Download/GetVersion", () => Answer(data.Read(d => new JsonVersionResponse
            {
                Success = true,
                Version = d.Version?.Version,
                DownloadUrl = d.Version?.DownloadUrl
            })));
            app.MapPost("/api/V2/Sales/UpdateAntiTheftLoggingMySql", ctx => Posting(ctx, data, d => d.AntiTheftLogs, null));
            // The routes named in the settings can be renamed, so they are matched per request.
            app.Map("/Api/{**route}", ctx => SettingsRoute(ctx, data));
            app.MapHub<ReaderStatusHub>("/ReaderStatusHub");
            return app;
        }

        private static bool NeedsToken(PathString path)
        {
            if (path.StartsWithSegments("/ReaderStatusHub", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return path.StartsWithSegments("/Api", StringComparison.OrdinalIgnoreCase)
                && !path.StartsWithSegments("/Api/V3/Authenticate", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// One bearer value in the Authorization header ("Bearer a, Bearer b" is refused).
        /// SignalR's websocket may send the token as access_token in the query string instead.
        /// </summary>
        private static bool HasValidToken(HttpContext ctx, CloudData data)
        {
            string header = ctx.Request.Headers.Authorization;
            string token = header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? header.Substring(7).Trim()
                : ctx.Request.Query["access_token"];
            return !string.IsNullOrEmpty(token) && data.IsValidToken(token);
        }

        private static IResult Answer(object body)
        {
            return Results.Json(body, Wire);
        }

        private static async Task<T> ReadBody<T>(HttpContext ctx) where T : class
        {
            try
            {
                return await ctx.Request.ReadFromJsonAsync<T>(Wire);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static async Task Send(HttpContext ctx, object body)
        {
            await Answer(body).ExecuteAsync(ctx);
        }

        private static JsonAuthResponse AuthAnswer(CloudToken token, CloudData data)
        {
            if (token == null)
            {
                return new JsonAuthResponse { Success = false, Message = "Invalid username or password" };
            }
            return new JsonAuthResponse
            {
                Success = true,
                Message = "Login successful",
                AuthHeader = new JsonAuth
                {
                    Username = token.Username,
                    Token = token.Token,
                    RefreshToken = token.RefreshToken,
                    ValidTill = DateTime.SpecifyKind(token.ValidTill, DateTimeKind.Utc),
                    GetMiddlewareSettingsApi = data.GetMiddlewareSettingsApi
                }
            };
        }

        private static async Task Login(HttpContext ctx, CloudData data)
        {
            var auth = await ReadBody<JsonAuth>(ctx);
            var token = auth == null ? null : data.IssueToken(auth.Username, auth.Password, null);
            await Send(ctx, AuthAnswer(token, data));
        }

        private static async Task Refresh(HttpContext ctx, CloudData data)
        {
            string refresh = ctx.Request.Query["_token"];
            var token = string.IsNullOrEmpty(refresh) ? null : data.IssueToken(null, null, refresh);
            var answer = AuthAnswer(token, data);
            answer.Message = token == null ? "Invalid refresh token" : "Token refreshed";
            await Send(ctx, answer);
        }

        private static async Task SerialInformation(HttpContext ctx, CloudData data)
        {
            var post = await ReadBody<JsonSerialSoldInfoPost>(ctx);
            var epcs = new HashSet<string>(post?.EpcList ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            var found = data.Read(d => d.Serials.Where(s => s.Epc != null && epcs.Contains(s.Epc)).Select(s => s.ToJson()).ToList());
            var answer = new JsonSerialSoldInfoResponse { Success = found.Count > 0, Serials = found, Count = found.Count };
            if (found.Count == 0)
            {
                answer.Message = "Serial not found";
            }
            await Send(ctx, answer);
        }

        private static bool SameRoute(string route, string name)
        {
            return name != null && string.Equals(route.Trim('/'), name.Trim('/'), StringComparison.OrdinalIgnoreCase);
        }

        private static async Task SettingsRoute(HttpContext ctx, CloudData data)
        {
            string route = (string)ctx.Request.RouteValues["route"] ?? "";
            var settings = data.Settings;
            string method = ctx.Request.Method;
            if (HttpMethods.IsGet(method) && SameRoute(route, data.GetMiddlewareSettingsApi))
            {
                await Send(ctx, SettingsAnswer(data));
            }
            else if (HttpMethods.IsGet(method) && SameRoute(route, settings.GetSerialCountApi))
            {
                await Send(ctx, SerialCount(ctx, data));
            }
            else if (HttpMethods.IsPost(method) && SameRoute(route, settings.GetSerialBySyncDateApi))
            {
                await SerialsBySyncDate(ctx, data);
            }
            else if (HttpMethods.IsPost(method) && SameRoute(route, settings.UpdateMarkSoldSyncApi))
            {
                await Posting(ctx, data, d => d.MarkSoldPostings, MarkSold);
            }
            else if (HttpMethods.IsPut(method) && SameRoute(route, settings.UpdateMiddlewareSettingsApi))
            {
                var post = await ReadBody<JsonPosting>(ctx);
                if (post == null)
                {
                    ctx.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                data.Change(d => d.Settings.SyncTime = Wall(post.SyncTime));
                await Send(ctx, SettingsAnswer(data));
            }
            else
            {
                ctx.Response.StatusCode = StatusCodes.Status404NotFound;
            }
        }

        private static JsonReaderSettingsResponseV2 SettingsAnswer(CloudData data)
        {
            return data.Read(d =>
            {
                var copy = JsonSerializer.Deserialize<JsonReaderSettingsResponseV2>(JsonSerializer.Serialize(d.Settings));
                copy.Success = true;
                return copy;
            });
        }

        // The cloud keeps Singapore wall-clock times, the zone the service converts its sync
        // dates to; a date that carries its zone is turned into that wall-clock time first.
        private static readonly TimeZoneInfo CloudZone = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");

        private static DateTime Wall(DateTime date)
        {
            return date.Kind == DateTimeKind.Unspecified ? date : TimeZoneInfo.ConvertTime(date, CloudZone);
        }

        private static bool ChangedAfter(CloudSerial serial, DateTime? date)
        {
            return date == null || (serial.UpdatedDate != null && Wall(serial.UpdatedDate.Value).Ticks > Wall(date.Value).Ticks);
        }

        private static JsonSerialCountResponse SerialCount(HttpContext ctx, CloudData data)
        {
            DateTime? since = null;
            string text = ctx.Request.Query["lastSyncDate"];
            if (!string.IsNullOrWhiteSpace(text))
            {
                if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
                {
                    return new JsonSerialCountResponse { Success = false, Message = "Invalid lastSyncDate" };
                }
                since = parsed;
            }
            var changed = data.Read(d => d.Serials.Where(s => ChangedAfter(s, since)).ToList());
            return new JsonSerialCountResponse
            {
                Success = true,
                StartId = changed.Count == 0 ? null : changed.Min(s => s.ItemSerialId),
                EndId = changed.Count == 0 ? null : changed.Max(s => s.ItemSerialId),
                ItemBrandIds = changed.Select(s => s.ItemBrandId).Distinct().ToList(),
                WarehouseList = changed.Where(s => s.WarehouseCode != null).Select(s => s.WarehouseCode).Distinct().ToList(),
                BinIds = changed.Select(s => s.BinId).Distinct().ToList()
            };
        }

        /// <summary>
        /// One page of serials in the given bins (all bins when none are given). A full sync pages
        /// by id; an incremental one by (UpdatedDate, ItemSerialId) after the cursor.
        /// </summary>
        private static async Task SerialsBySyncDate(HttpContext ctx, CloudData data)
        {
            if (data.FailSerialFetch)
            {
                ctx.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }
            var post = await ReadBody<JsonSerialSoldInfoPost>(ctx);
            if (post == null)
            {
                ctx.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            var bins = new HashSet<long>(post.BinIds ?? new List<long>());
            var page = data.Read(d =>
            {
                var query = d.Serials.Where(s => bins.Count == 0 || bins.Contains(s.BinId));
                if (post.IsFullSync)
                {
                    query = query.Where(s => s.ItemSerialId > post.LastId).OrderBy(s => s.ItemSerialId);
                }
                else
                {
                    long cursor = post.LastBatchTimestamp == null ? long.MinValue : Wall(post.LastBatchTimestamp.Value).Ticks;
                    query = query
                        .Where(s => ChangedAfter(s, post.LastSyncDate))
                        .Where(s => post.LastBatchTimestamp == null
                            ? s.ItemSerialId > post.LastId
                            : Stamp(s) > cursor || (Stamp(s) == cursor && s.ItemSerialId > post.LastId))
                        .OrderBy(Stamp).ThenBy(s => s.ItemSerialId);
                }
                return query.Take(Math.Max(post.BatchSize, 0)).Select(s => s.ToJson()).ToList();
            });
            var answer = new JsonSerialSoldInfoResponse { Success = page.Count > 0, Serials = page, Count = page.Count };
            if (page.Count == 0)
            {
                answer.Message = "No serials found to sync";
            }
            await Send(ctx, answer);
        }

        private static long Stamp(CloudSerial serial)
        {
            return serial.UpdatedDate == null ? long.MinValue : Wall(serial.UpdatedDate.Value).Ticks;
        }

        /// <summary>
        /// Qty 1 marks the serial sold, Qty -1 returns it.
        /// </summary>
        private static void MarkSold(CloudData data, JsonSerialInfo2 posted)
        {
            var serial = data.Serials.FirstOrDefault(s => string.Equals(s.Epc, posted.Epc, StringComparison.OrdinalIgnoreCase));
            if (serial == null || (posted.Qty != 1 && posted.Qty != -1))
            {
                return;
            }
            serial.IsSold = posted.Qty == 1;
            serial.IsReceived = posted.Qty != 1;
            serial.UpdatedDate = Wall(DateTime.UtcNow);
        }

        private static async Task Posting(HttpContext ctx, CloudData data, Func<CloudData, List<JsonSerialInfo2>> into, Action<CloudData, JsonSerialInfo2> apply)
        {
            var post = await ReadBody<JsonPosting>(ctx);
            if (post == null)
            {
                ctx.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            if (data.RejectPostings)
            {
                data.Change(d => d.RejectedPostings++);
                await Send(ctx, new JsonPostingResponse { Success = false, Message = "Rejected" });
                return;
            }
            data.Change(d =>
            {
                foreach (var serial in post.Serials ?? new List<JsonSerialInfo2>())
                {
                    into(d).Add(serial);
                    apply?.Invoke(d, serial);
                }
            });
            await Send(ctx, new JsonPostingResponse { Success = true, Message = $"{post.Serials?.Count ?? 0} received" });
        }
    }

    /// <summary>
    /// The hub the service reports reader and antenna status to; each call is recorded.
    /// </summary>
    public class ReaderStatusHub : Hub
    {
        private readonly CloudData _data;

        public ReaderStatusHub(CloudData data)
        {
            _data = data;
        }

        public Task UpdateReaderStatus(int readerId)
        {
            Record(nameof(UpdateReaderStatus), readerId, null);
            return Task.CompletedTask;
        }

        public Task UpdateAntennaStatus(int readerId, string antennas)
        {
            Record(nameof(UpdateAntennaStatus), readerId, antennas);
            return Task.CompletedTask;
        }

        private void Record(string method, int readerId, string antennas)
        {
            _data.Change(d => d.ReaderStatusCalls.Add(new ReaderStatusCall
            {
                Method = method,
                ReaderId = readerId,
                Antennas = antennas,
                Time = DateTime.UtcNow
            }));
        }
    }
}
