/*
 * Connects the middleware to its cloud REST API and to a few local HTTP endpoints, and reports the
 * health of the local Windows service and its neighbour ports. Initialize builds the one shared
 * RestClient from ServerConfig, and most cloud calls first run CheckTokenValidity, which refreshes
 * or re-logs in and keeps a single bearer Authorization header on that client. ApiLogin and
 * RefreshToken write each new token, refresh token and expiry into SettingsService and persist
 * them, so other clients reading those settings can reuse the token. Most public calls turn a
 * non-200 status or an exception into a response object with Success false rather than throwing;
 * CloudQuerySerials instead returns null on a non-200 status and lets exceptions propagate.
 * CheckStatus is separate from the API calls and combines service-controller state, connection
 * probes, WMI and Process data into one ServerInformation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using JsonDataClass;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using RestSharp;
using JsonDataClass.Sync;
using System.Net;
using System.ServiceProcess;
using System.Text.Json;
using Polly;
using System.Linq;
using System.Text.Json.Serialization;
using Symbol.RFID3;
using JsonDataClass.Mongo;
using JsonDataClass.Pelvilix;
using System.Collections.Concurrent;
using Serilog;
using Microsoft.AspNetCore.SignalR.Client;
using System.Reactive.Subjects;
using IxnoTec.Core.Models;
using IxnoTec.Core.Helpers;


namespace IxnoTec.Core.Services
{
    /// <summary>
    /// Initialize must run before any method that uses the shared client, including the token
    /// check, because the client is only created there.
    /// </summary>
    public class ApiService
    {
        /// <summary>
        /// Holds AppSettings, the source and store of the login credentials, tokens and expiry that
        /// the token methods read and persist.
        /// </summary>
        private readonly SettingsService _settingsService;
        private readonly SignalRService _signalRService;
        private readonly LogService _logService;
        /// <summary>
        /// Cloud host, scheme, local host and local port, read once from options in the
        /// constructor.
        /// </summary>
        private readonly ServerConfig _serverConfig;

        /// <summary>
        /// Null until Initialize runs; after that it carries the Accept, Content-Type and, once
        /// logged in, Authorization default headers that RestSharp adds to every request sent
        /// through it.
        /// </summary>
        private RestClient _restClient;

        /// <summary>
        /// Previous CPU sample kept between GetCpuUsage calls; TimeSpan.Zero marks that no sample
        /// has been taken yet.
        /// </summary>
        private TimeSpan _prevCpuTime = TimeSpan.Zero;
        /// <summary>
        /// Wall-clock UTC time of the previous CPU sample, used as the start of the next measuring
        /// interval.
        /// </summary>
        private DateTime _prevTime = DateTime.UtcNow;

        /// <summary>
        /// Only stores the dependencies; no network client exists until Initialize is called.
        /// </summary>
        public ApiService(
            SettingsService settingsService,
            SignalRService signalRService,
            LogService logService,
            IOptions<ServerConfig> serverConfig)
        {
            _settingsService = settingsService;
            _logService = logService;
            _signalRService = signalRService;
            _serverConfig = serverConfig.Value;
        }

        public async Task Initialize()
        {
            // The port follows the scheme, 443 for "https" and 80 for anything else, and the "Api"
            // path makes relative resources such as "V3/..." resolve under /Api on that host.
            var uriBuilder = new UriBuilder()
            {
                Host = _serverConfig.Host,
                Port = _serverConfig.Scheme == "https"? 443:80,
                Path = "Api",
                Scheme = _serverConfig.Scheme

            };

            // Nothing in this method is awaited, so it finishes synchronously even though it
            // returns a Task.
            var options = new RestClientOptions(baseUrl: uriBuilder.Uri);

            _restClient = new RestClient(options: options, configureSerialization: null);

            _restClient.AddDefaultHeader("Accept", "application/json");
            _restClient.AddDefaultHeader("Content-Type", "application/json");
        }

        public async Task<ServerInformation> CheckStatus()
        {
            try
            {
                // The fields are filled one probe at a time; any exception from a later step
                // discards them, and the catch returns only the message with Success false.
                ServerInformation resp = new ServerInformation();

                //check service status
                using var controller = new ServiceController("CyrivelService");
                // Reading Status throws when no service with that name is installed, which lands
                // in the catch below and fails the whole status report.
                switch (controller.Status)
                {
                    case ServiceControllerStatus.Running:
                        resp.ServiceStatus = "Running";
                        break;
                    case ServiceControllerStatus.Stopped:
                        resp.ServiceStatus = "Stopped";
                        break;
                    case ServiceControllerStatus.Paused:
                        resp.ServiceStatus = "Paused";
                        break;
                    default:
                        resp.ServiceStatus = "Unknown";
                        break;

                }

                //check internet status
                await PingHelper.CheckForInternetConnection(2000, _serverConfig.Host, _serverConfig.Scheme).ContinueWith(task =>
                {
                    if (task.Result)
                    {
                        resp.CloudStatus = "Connected";
                    }
                    else
                    {
                        resp.CloudStatus = "Disconnected";
                    }

                });

                // int.Parse throws a FormatException when the configured Port is not numeric,
                // which also ends in the catch with Success false.
                await PingHelper.CheckForWebSocketConnection(2000, _serverConfig.Local, int.Parse(_serverConfig.Port)).ContinueWith(task =>
                {
                    if (task.Result)
                    {
                        resp.LocalStatus = "Connected";
                    }
                    else
                    {
                        resp.LocalStatus = "Disconnected";
                    }

                });

                //check mqtt service status
                await PingHelper.PingHost(2000, "127.0.0.1", 1883).ContinueWith(task =>
                {
                    if (task.Result)
                    {
                        resp.MqttStatus = "Connected";
                    }
                    else
                    {
                        resp.MqttStatus = "Disconnected";
                    }

                });

                //check mongo service status
                await PingHelper.PingHost(2000, "127.0.0.1", 27017).ContinueWith(task =>
                {
                    if (task.Result)
                    {
                        resp.MongoStatus = "Connected";
                    }
                    else
                    {
                        resp.MongoStatus = "Disconnected";
                    }

                });

                //check eas service status
                await PingHelper.PingHost(2000, "127.0.0.1", 4444).ContinueWith(task =>
                {
                    if (task.Result)
                    {
                        resp.EasStatus = "Connected";
                    }
                    else
                    {
                        resp.EasStatus = "Disconnected";
                    }

                });


                //-- Uptime
                var servicePID = GetServiceProcessId("CyrivelService");

                // WMI reports a ProcessId of 0 for a service that is not running, and -1 comes
                // back when no service matches, so uptime, memory and CPU stay at their defaults
                // in both cases.
                if (servicePID > 0)
                { // calculate uptime if service running
                    resp.Uptime = GetUptime(servicePID);
                    //-- Memory
                    var memoryUsed = GetServiceMemoryUsage(servicePID);
                    // Memory is a percentage of physical RAM; for example, a 512 MiB working set
                    // on 16 GiB gives 3.125, stored as 3.13.
                    resp.MemoryUsage = Math.Round(memoryUsed, 2);
                    // --Cpu
                    var cpuUsage = GetCpuUsage(servicePID);
                    // The CPU figure depends on the previous sample kept in the fields, so the
                    // value reported varies with how often CheckStatus is called.
                    resp.CPUUsage = Math.Round(cpuUsage, 2);
                }


                resp.Success = true;
                return resp;
            }
            catch (Exception ex)
            {
                return new ServerInformation()
                {
                    Message = ex.Message,
                    Success = false
                };

            }
        }
        /// <summary>
        /// Looks up the process id through WMI instead of the ServiceController API, which does not
        /// expose the id.
        /// </summary>
        public int GetServiceProcessId(string serviceName)
        {
            using var service = new ServiceController(serviceName);

            // Backslashes are doubled and single quotes are escaped so the name cannot end the WQL
            // string literal early; for example, a'b becomes a\'b. A null name becomes an empty
            // string, which matches no service.
            var escapedName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

            using (var searcher = new ManagementObjectSearcher($"SELECT ProcessId FROM Win32_Service WHERE Name = '{escapedName}'"))
            using (var collection = searcher.Get())
            {
                // Only the first matching row is read; service names are unique, so there is at
                // most one.
                foreach (var obj in collection)
                {
                    return Convert.ToInt32(obj["ProcessId"]);
                }
            }
            // -1 means no service with that name was found; callers treat any value of 0 or below
            // as not running.
            return -1;
        }
        /// <summary>
        /// Throws ArgumentException if the process has exited since its id was read; CheckStatus
        /// catches this as a general failure.
        /// </summary>
        public TimeSpan GetUptime(int pid)
        {
            var process = Process.GetProcessById(pid);
            // Both operands are local time, since Process.StartTime is local; for example, a start
            // at 09:00 read at 11:30 gives 2 hours 30 minutes.
            return DateTime.Now - process.StartTime;
        }
        /// <summary>
        /// CPU percentage is the processor time the process used between two calls, divided by the
        /// wall time between them multiplied by the core count. Example: 400 ms of CPU over 1000 ms
        /// on 4 cores gives 400 / (1000 * 4) * 100 = 10%. The first call, with no previous CPU time,
        /// measures from the process's start, so it reports the average since the start.
        /// </summary>
        private double GetCpuUsage(int pid)
        {
            var process = Process.GetProcessById(pid);
            var now = DateTime.UtcNow;
            var curCpuTime = process.TotalProcessorTime;

            var cpuUsed = (curCpuTime - _prevCpuTime).TotalMilliseconds;
            // Process.StartTime is local, so it is converted to UTC to match now before the first
            // interval is taken.
            var totalMS = (now - (_prevCpuTime == TimeSpan.Zero ? process.StartTime.ToUniversalTime() : _prevTime)).TotalMilliseconds;
            var cpuCount = Environment.ProcessorCount;

            // Dividing by the core count keeps the result on a 0 to 100 scale for the whole
            // machine rather than per core.
            var usage = cpuUsed / (totalMS * cpuCount) * 100.0;

            // Storing the sample makes the next call measure only the time since this one.
            _prevCpuTime = curCpuTime;
            _prevTime = now;

            return usage;
        }
        private double GetServiceMemoryUsage(int pid)
        {
            var process = Process.GetProcessById(pid);

            // Total physical memory in bytes as reported by MemoryHelper, the divisor for the
            // percentage.
            var totalMem = MemoryHelper.GetMemoryStatus().ullTotalPhys;

            // The cast to double keeps the fraction, because integer division would round most
            // results down to 0.
            return (double)process.WorkingSet64 / totalMem * 100;
        }

        /// <summary>
        /// Runs before most cloud requests so that the shared client carries a usable bearer
        /// header.
        /// </summary>
        private async Task CheckTokenValidity()
        {
            var token = string.Empty;

            // The token is renewed 5 minutes before its stored expiry. For example, with ValidTill
            // at 10:00 UTC, a call at 09:56 compares 09:55 < 09:56 and refreshes. The comparison
            // uses UtcNow, so ValidTill is treated as UTC.
            if (_settingsService.AppSettings.ValidTill.AddMinutes(-5) < DateTime.UtcNow)
            {
                var refreshResp = await RefreshToken(_settingsService.AppSettings.RefreshToken);
                // A failed refresh falls back to a full login with the stored username and
                // password. The caller's request goes ahead whatever that login returns, so a
                // rejected token shows up as a non-200 status in the caller.
                if (!refreshResp.Success)
                {
                    await ApiLogin(_settingsService.AppSettings.Username, _settingsService.AppSettings.Password);
                }
            }
            else if (!_restClient.DefaultParameters.Any(p => p.Name == "Authorization") && !string.IsNullOrEmpty(_settingsService.AppSettings.Token))
            {
                // A client that has not logged in itself (the desktop app's) uses the token the
                // service's login stored, while it is valid.
                _restClient.AddDefaultHeader("Authorization", "Bearer " + _settingsService.AppSettings.Token);
            }

        }

        /// <summary>
        /// Logs in on the shared client and, on success, makes that token the one every later
        /// request on this client sends.
        /// </summary>
        public async Task<JsonAuthResponse> ApiLogin(string username, string password)
        {
            JsonAuthResponse resp = new JsonAuthResponse();
            try
            {
                // Failures inside PostLogin, including a transport or JSON error, are caught here
                // and reported as Success false with the exception's message, leaving the stored
                // settings unchanged.
                try
                {
                    resp = await PostLogin(_restClient, username, password);

                    if (resp.Success)
                    {
                        // AddDefaultHeader would append a second Authorization header in
                        // RestSharp, so the bearer value of an earlier login or refresh is
                        // replaced instead.
                        _restClient.DefaultParameters.ReplaceParameter(new HeaderParameter("Authorization", "Bearer " + resp.AuthHeader.Token));

                        // AppSettings is created when missing so the first successful login can
                        // still store its token.
                        _settingsService.AppSettings ??= new();
                        _settingsService.AppSettings.Token = resp.AuthHeader.Token;
                        _settingsService.AppSettings.RefreshToken = resp.AuthHeader.RefreshToken;
                        _settingsService.AppSettings.ValidTill = resp.AuthHeader.ValidTill;

                        // The server also returns the route for middleware settings, and it is
                        // stored alongside the tokens.
                        _settingsService.AppSettings.GetMiddlewareSettingsApi = resp.AuthHeader.GetMiddlewareSettingsApi;
                        // Persisting lets another process, such as the desktop app, pick up the
                        // token through CheckTokenValidity's else branch.
                        await _settingsService.WriteAsync();
                    }
                }
                catch (Exception ex)
                {
                    resp.Success = false;
                    resp.Message = ex.Message;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        /// <summary>
        /// Exchanges a stored refresh token for a new access token; called by CheckTokenValidity,
        /// whose fallback to login depends on the Success flag returned here.
        /// </summary>
        public async Task<JsonAuthResponse> RefreshToken(string refreshToken)
        {
            JsonAuthResponse resp = new JsonAuthResponse();
            try
            {
                try
                {
                    var request = new RestRequest("V3/Authenticate/RefreshToken", Method.Post);
                    // The refresh token travels as the encoded query parameter "_token" rather
                    // than in a JSON body.
                    request.AddParameter("_token", refreshToken, ParameterType.QueryString, true);

                    var response = await _restClient.ExecuteAsync(request);

                    // Only a 200 reply is parsed; the server's own Success flag then decides
                    // whether the header and settings change.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        resp = JsonSerializer.Deserialize<JsonAuthResponse>(response.Content, new JsonSerializerOptions()
                        {
                            PropertyNameCaseInsensitive = true
                        });

                        if (resp.Success)
                        {
                            // Same as login: the new bearer value replaces the earlier one.
                            _restClient.DefaultParameters.ReplaceParameter(new HeaderParameter("Authorization", "Bearer " + resp.AuthHeader.Token));

                            _settingsService.AppSettings.Token = resp.AuthHeader.Token;
                            _settingsService.AppSettings.RefreshToken = resp.AuthHeader.RefreshToken;
                            _settingsService.AppSettings.ValidTill = resp.AuthHeader.ValidTill;

                            await _settingsService.WriteAsync();
                        }
                    }
                    else
                    {
                        // On a non-200 reply the message is RestSharp's ErrorMessage, which can be
                        // empty when the server answered but refused.
                        resp.Success = false;
                        resp.Message = response.ErrorMessage;
                    }
                }
                catch (Exception ex)
                {
                    resp.Success = false;
                    resp.Message = ex.Message;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            return resp;
        }
        /// <summary>
        /// Follows the pattern of most calls below. It checks the token, sends the request,
        /// replaces the preset response with the JSON body on 200 (property names matched
        /// case-insensitively), and sets Success false otherwise. A body that does not parse throws
        /// a JsonException into the catch.
        /// </summary>
        public async Task<JsonReaderCfgResponse> GetRfidReaderSettings()
        {
            JsonReaderCfgResponse resp = new JsonReaderCfgResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V2/MarkSold/GetRfidReaderSettings", Method.Get);
                // This request uses the blocking Execute, so the calling thread waits for the
                // reply even though the method is async.
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonReaderCfgResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }


            return resp;
        }
        /// <summary>
        /// The route is supplied by the caller, so any relative path under the /Api base can be
        /// fetched with this response type.
        /// </summary>
        public async Task<JsonReaderSettingsResponseV2> GetMiddlewareSettings(string apiRoute)
        {
            JsonReaderSettingsResponseV2 resp = new JsonReaderSettingsResponseV2();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest(apiRoute, Method.Get);
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonReaderSettingsResponseV2>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    // Failures here set only Success; no message is kept, either from the response
                    // or from the exception.
                    resp.Success = false;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
            }


            return resp;
        }
        /// <summary>
        /// Sends a PUT whose JsonPosting body carries only the SyncTime, and reads back the same
        /// settings response type that GetMiddlewareSettings uses.
        /// </summary>
        public async Task<JsonReaderSettingsResponseV2> UpdateMiddlewareSettings(DateTime syncTime)
        {
            JsonReaderSettingsResponseV2 resp = new JsonReaderSettingsResponseV2();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V2/MarkSold/UpdateMiddlewareSettings", Method.Put);
                JsonPosting postBody = new JsonPosting
                {
                    SyncTime = syncTime
                };
                request.AddJsonBody(postBody);
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonReaderSettingsResponseV2>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
            }


            return resp;
        }
        /// <summary>
        /// Reads the version information with ExecuteAsync; like the settings calls, a failure
        /// reports only Success false.
        /// </summary>
        public async Task<JsonVersionResponse> GetVersion()
        {
            JsonVersionResponse resp = new JsonVersionResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V3/Download/GetVersion", Method.Get);
                var response = await _restClient.ExecuteAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonVersionResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });

                }
                else
                {
                    resp.Success = false;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
            }


            return resp;
        }
        /// <summary>
        /// Asks for the range of serial ids changed since the given sync time.
        /// </summary>
        public async Task<JsonBatchRangeResponse> GetItemSerialRangeId(DateTime? lastSyncDate)
        {
            JsonBatchRangeResponse resp = new JsonBatchRangeResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V2/MarkSold/GetItemSerialRangeId", Method.Get);

                // Add the lastSyncDate as a query parameter
                request.AddParameter("lastSyncDate", lastSyncDate?.ToString("yyyy-MM-dd HH:mm:ss"), true);

                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonBatchRangeResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
            }


            return resp;
        }
        /// <summary>
        /// The two ids bound the range, presumably taken from GetItemSerialRangeId's reply, and are
        /// fetched in one request.
        /// </summary>
        public async Task<JsonSerialInfoResponse> GetItemSerialsByRange(int startId, int lastId)
        {
            JsonSerialInfoResponse resp = new JsonSerialInfoResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V2/MarkSold/GetItemSerialsByRange", Method.Get);
                // For a GET, RestSharp sends plain AddParameter values as query-string entries.
                request.AddParameter("startId", startId);
                request.AddParameter("lastId", lastId);
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialInfoResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }


            return resp;
        }
        /// <summary>
        /// Counts the serials to sync since lastSyncDate on a caller-given route, logging the
        /// start, the parameter sent and the parsed or failed response.
        /// </summary>
        public async Task<JsonSerialCountResponse> GetItemSerialsTotalCount(string apiRoute, DateTime? lastSyncDate)
        {
            var resp = new JsonSerialCountResponse();

            try
            {
                // The flag is true on the two logs written before the request and false on the
                // response log.
                _logService.LogIntegration(nameof(GetItemSerialsTotalCount), $"Sync started at {lastSyncDate}", true);

                await CheckTokenValidity();

                var request = new RestRequest(apiRoute, Method.Get);

                request.AddParameter("lastSyncDate", lastSyncDate?.ToString("yyyy-MM-dd HH:mm:ss"), true);

                _logService.LogIntegration(nameof(GetItemSerialsTotalCount), $"{{ \"lastSyncDate\":\"{lastSyncDate}\" }}", true);


                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialCountResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            // This log runs after the try, so failures are logged with their message as well.
            _logService.LogIntegration(nameof(GetItemSerialsTotalCount), $"Item serial count response: {JsonSerializer.Serialize(resp)}", false);

            return resp;
        }
        /// <summary>
        /// Fetches one page of sold-serial data. The caller passes the paging cursor
        /// (lastBatchTimestamp and lastId), the page size, the bin ids and whether this is a full
        /// or an update sync.
        /// </summary>
        public async Task<JsonSerialSoldInfoResponse> GetItemSerialsBySyncDate(
            string apiRoute,
            DateTime? lastSyncDate,
            int batchSize,
            DateTime? lastBatchTimestamp,
            List<long> bins,
            bool isFullSync,
            long lastId)
        {
            JsonSerialSoldInfoResponse resp = new JsonSerialSoldInfoResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest(apiRoute, Method.Post);
                JsonSerialSoldInfoPost postBody = new JsonSerialSoldInfoPost
                {
                    LastSyncDate = lastSyncDate,
                    BatchSize = batchSize,
                    LastBatchTimestamp = lastBatchTimestamp,
                    BinIds = bins,
                    IsFullSync = isFullSync,
                    LastId = lastId
                };

                request.AddJsonBody(postBody);

                // The log category is chosen by isFullSync, so full and update syncs are written
                // under separate names.
                _logService.LogIntegration(isFullSync ? "GetItemSerialsBySyncDate_FullSync" : "GetItemSerialsBySyncDate_UpdateSync", JsonSerializer.Serialize(postBody), true);


                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonSerialSoldInfoResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    // The response body is kept along with RestSharp's error text, so server-side
                    // error details reach the caller.
                    resp.Message = response.Content + " " + response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            // The serials are serialized whether or not the call worked; on failure resp.Serials
            // comes from the default object.
            _logService.LogIntegration(isFullSync ? "GetItemSerialsBySyncDate_FullSync" : "GetItemSerialsBySyncDate_UpdateSync",
           $"Response: {resp.Success}, Message: {resp.Message}, Item serials: {JsonSerializer.Serialize(resp.Serials)}", false);

            return resp;
        }
        /// <summary>
        /// Pushes local serial records to a caller-given cloud route, copying six fields of each
        /// model into the posting shape.
        /// </summary>
        public async Task<JsonPostingResponse> UpdateItemSerialsMySql(string apiRoute, List<MarkSoldSerialModel> serials)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest(apiRoute, Method.Post);
                JsonPosting postBody = new JsonPosting
                {
                    Serials = serials.Select(x => new JsonSerialInfo2
                    {
                        Epc = x.Epc,
                        ItemMasterCode = x.ItemMasterCode,
                        Remark = x.Remark,
                        Qty = x.Qty,
                        CreatedDate = x.CreatedDate.Value,
                        PosId = x.PosId
                    }).ToList()
                };
                request.AddJsonBody(postBody);
                _logService.LogIntegration(nameof(UpdateItemSerialsMySql), JsonSerializer.Serialize(postBody), true);

                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.Content + " " + response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                // The exception's own message is not kept; callers only see this fixed text.
                resp.Message = "Exception occured";
            }

            _logService.LogIntegration(nameof(UpdateItemSerialsMySql), JsonSerializer.Serialize(resp), false);

            return resp;
        }
        /// <summary>
        /// Lists the RFID stations, always grouped by warehouse, and logs both the start of the
        /// call and the parsed or default response.
        /// </summary>
        public async Task<RfidStationResp> GetRfidStations()
        {
            RfidStationResp resp = new RfidStationResp();

            try
            {
                _logService.LogIntegration(nameof(GetRfidStations), $"Fetching RFID readers", true);

                await CheckTokenValidity();
                var request = new RestRequest("V2/rfid/Reader/GetRFIDStations2", Method.Get);
                // Sent as the query-string value byWarehouse=true.
                request.AddParameter("byWarehouse", true);
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<RfidStationResp>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
            }

            _logService.LogIntegration(nameof(GetRfidStations), $"RFID readers response: {JsonSerializer.Serialize(resp)}", false);

            return resp;
        }
        /// <summary>
        /// Posts the caller's status object unchanged and returns the server's posting response, or
        /// its body and error text on a non-200 status.
        /// </summary>
        public async Task<JsonPostingResponse> UpdateRFIDReaderStatus(RfidReaderStatusPost postBody)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V2/rfid/Reader/UpdateRFIDReaderStatus", Method.Post);
                request.AddJsonBody(postBody);
                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.Content + " " + response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                // The null-coalescing guarantees the message is a string rather than null.
                resp.Message = ex.Message ?? "";
            }


            return resp;
        }
        /// <summary>
        /// There is no token check before this request; it sends whatever Authorization header the
        /// shared client already holds.
        /// </summary>
        public async Task<PelvilixJsonGetPOSResp_V2> GetPosDetails_V2()
        {
            PelvilixJsonGetPOSResp_V2 resp = new PelvilixJsonGetPOSResp_V2();

            try
            {
                var request = new RestRequest("V1/Pelvilix/POSUpdate/GetPOSDetails_V2", Method.Get);
                var response = await _restClient.ExecuteAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<PelvilixJsonGetPOSResp_V2>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }


            return resp;
        }
        /// <summary>
        /// Posts a POS transaction after the usual token check and returns the parsed posting
        /// response.
        /// </summary>
        public async Task<JsonPostingResponse> UpdatePOSTransaction(PelvilixJsonPOSUpdate postBody)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                await CheckTokenValidity();
                var request = new RestRequest("V1/Pelvilix/POSUpdate/UpdatePOSTransaction_V2", Method.Post);
                request.AddJsonBody(postBody);
                var response = await _restClient.ExecuteAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }


            return resp;
        }
        /// <summary>
        /// Sends raw tag reads to the local API on the given port rather than to the cloud, with no
        /// token check.
        /// </summary>
        public async Task<JsonPostingResponse> PostRfidRaw(string storeCode, int port, List<TagModel> tagList)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                _logService.LogIntegration(nameof(PostRfidRaw), $"Local Posting RFID data: {JsonSerializer.Serialize(tagList)}", true);

                // An absolute URL as the resource makes RestSharp call this address instead of the
                // cloud base, while the client's default headers still go with it.
                var request = new RestRequest($"http://localhost:{port}/api/v2/marksold/postrfidraw", Method.Post); // raw data from rfidservice localhost api network

                JsonPosting postBody = new JsonPosting
                {
                    Serials = tagList.Select(x => new JsonSerialInfo2
                    {
                        Epc = x.EPC,
                        PosId = x.READER,
                        Antenna = x.ANTENNA,
                        AntennaName = x.AntennaName
                    }).ToList(),
                    StoreCode = storeCode
                };

                request.AddJsonBody(postBody);
                request.AddHeader("x-api-key", "<API_KEY>");

                var response = await _restClient.ExecuteAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    // Status, error, description and body are combined on separate lines so the
                    // log shows every part of a non-200 reply.
                    resp.Message = "Status: " + response.StatusCode.ToString() +
                                   "\n Error: " + response.ErrorMessage +
                                   "\n Description: " + response.StatusDescription +
                                   "\n Content: " + response.Content;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }

            _logService.LogIntegration(nameof(PostRfidRaw), $"Response from server: {JsonSerializer.Serialize(resp)}", false);

            return resp;
        }
        /// <summary>
        /// Unlike the other calls it has no try/catch: transport, token and JSON errors reach the
        /// caller, and a non-200 status returns null, so callers must check for null.
        /// </summary>
        public async Task<JsonSerialSoldInfoResponse> CloudQuerySerials(List<string> epcList, string posId)
        {
            await CheckTokenValidity();

            // The outgoing EPCs are logged as one comma-joined string under the fixed labels
            // "ProcessCloudQueue" and "jpos".
            _logService.LogMongoCloudQuery("ProcessCloudQueue", "jpos", posId, "Outgoing Epc: "
                                            + string.Join(",", epcList));

            var request = new RestRequest($"/V2/MarkSold/GetInformationBySerials", Method.Post);
            request.AddJsonBody(new JsonSerialSoldInfoPost
            {
                EpcList = epcList
            });

            var response = await _restClient.ExecuteAsync(request);

            if (response.StatusCode is HttpStatusCode.OK)
            {
                var cloudResp = JsonSerializer.Deserialize<JsonSerialSoldInfoResponse>(response.Content, new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                });

                _logService.LogMongoCloudQuery(nameof(CloudQuerySerials), "jpos", posId,
                    "Incoming response: " + JsonSerializer.Serialize(cloudResp));

                return cloudResp;
            }

            return null;
        }
        /// <summary>
        /// Posts anti-theft log entries to the local API on the given port, as an absolute URL and
        /// with no token check.
        /// </summary>
        public async Task<JsonPostingResponse> UpdateAntiTheftLogging(int port, PelvilixJsonAntiTheftLoggingUpdate postBody)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                var request = new RestRequest($"http://localhost:{port}/api/V2/Sales/UpdateAntiTheftLogging", Method.Post);
                request.AddJsonBody(postBody);
                var response = await _restClient.ExecuteAsync(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                resp.Message = ex.Message;
            }


            return resp;
        }
        /// <summary>
        /// Here apiRoute is used as the host name, not as a path; the target address is assembled
        /// from it, the port and a fixed method path.
        /// </summary>
        public async Task<JsonPostingResponse> UpdateAntiTheftLogMySql(string apiRoute, int port, List<AntiTheftLogModel> serials)
        {
            JsonPostingResponse resp = new JsonPostingResponse();

            try
            {
                await CheckTokenValidity();

                var uriBuilder = new UriBuilder()
                {
                    Host = apiRoute,
                    Port = port
                };

                string apiMethod = "api/V2/Sales/UpdateAntiTheftLoggingMySql";

                // The scheme follows the port, as in CheckLogin: 443 gives https, and any other
                // port, for example 8080, gives http.
                uriBuilder.Scheme = port == 443 ? "https" : "http";

                // UriBuilder's path defaults to "/", so its string already ends in a slash and the
                // method path follows directly after host and port.
                var request = new RestRequest(uriBuilder.ToString() + apiMethod, Method.Post);
                JsonPosting postBody = new JsonPosting
                {
                    Serials = serials.Select(x => new JsonSerialInfo2
                    {
                        Epc = x.Epc,
                        WarehouseCode = x.StoreCode,
                        PosId = x.ReaderIdentifier,
                        Remark = x.IsAlarmTriggered.ToString(),
                        CreatedDate = x.CreatedDate
                    }).ToList()
                };
                request.AddJsonBody(postBody);
                _logService.LogIntegration(nameof(UpdateAntiTheftLogMySql), JsonSerializer.Serialize(postBody), true);

                var response = _restClient.Execute(request);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    resp = JsonSerializer.Deserialize<JsonPostingResponse>(response.Content, new JsonSerializerOptions()
                    {
                        PropertyNameCaseInsensitive = true
                    });
                }
                else
                {
                    resp.Success = false;
                    resp.Message = response.ErrorMessage;
                }

            }
            catch (Exception ex)
            {
                resp.Success = false;
                // As in UpdateItemSerialsMySql, only this fixed text is returned and the
                // exception's message is dropped.
                resp.Message = "Exception occured";
            }

            _logService.LogIntegration(nameof(UpdateAntiTheftLogMySql), JsonSerializer.Serialize(resp), false);

            return resp;
        }
        /// <summary>
        /// Tries a login against the given server with its own client, so the service's client,
        /// token and stored settings stay as they are. The scheme follows the port: 443 gives
        /// https, any other port http.
        /// </summary>
        public async Task<JsonAuthResponse> CheckLogin(string host, int port, string username, string password)
        {
            try
            {
                var uriBuilder = new UriBuilder()
                {
                    Host = host,
                    Port = port,
                    Path = "Api",
                    Scheme = port == 443 ? "https" : "http"
                };

                // The temporary client has none of the shared client's default headers and is
                // disposed when the method returns.
                using var client = new RestClient(new RestClientOptions(baseUrl: uriBuilder.Uri));
                return await PostLogin(client, username, password);
            }
            catch (Exception ex)
            {
                return new JsonAuthResponse { Success = false, Message = ex.Message };
            }
        }
        /// <summary>
        /// Posts the login and reads the reply; the caller decides what a successful login changes.
        /// </summary>
        private static async Task<JsonAuthResponse> PostLogin(RestClient client, string username, string password)
        {
            // Shared by ApiLogin and CheckLogin; it only talks to the server and changes no state
            // of its own.
            var request = new RestRequest("/V3/Authenticate/MiddlewareLogin", Method.Post);
            request.AddJsonBody(new JsonAuth()
            {
                Username = username,
                Password = password,
            });
            var response = await client.ExecuteAsync(request);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A 200 reply is returned as the server parsed it, and its Success flag decides
                // whether ApiLogin stores the token.
                return JsonSerializer.Deserialize<JsonAuthResponse>(response.Content, new JsonSerializerOptions()
                {
                    PropertyNameCaseInsensitive = true
                });
            }
            // A non-200 status is reported with RestSharp's error text, which may be empty when
            // the server replied but refused.
            return new JsonAuthResponse { Success = false, Message = response.ErrorMessage };
        }
        /// <summary>
        /// Asks the local service (ServerConfig.Local and Port) to load stations new on the cloud.
        /// </summary>
        public async Task<bool> RestartReaders()
        {
            return await CallLocalService("api/restartreaders");
        }
        /// <summary>
        /// Asks the local service to run a cloud sync now.
        /// </summary>
        public async Task<bool> StartSync()
        {
            return await CallLocalService("api/startsync");
        }
        /// <summary>
        /// A new client without a base URL is used, so the request carries no bearer header. It
        /// returns RestSharp's IsSuccessful, which is true only for a 2xx reply with no transport
        /// error, and false when the local service does not answer.
        /// </summary>
        private async Task<bool> CallLocalService(string route)
        {
            var request = new RestRequest($"http://{_serverConfig.Local}:{_serverConfig.Port}/{route}", Method.Get);
            using var client = new RestClient();
            var response = await client.ExecuteAsync(request);
            return response.IsSuccessful;
        }
    }
}
