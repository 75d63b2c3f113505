/*
 * Runs an ASP.NET Core web host that can also run as a Windows service, with two hosted background
 * workers, ServerConfig bound from configuration, a local MongoDB connection and a set of
 * singleton services. Settings are loaded before the HTTP endpoints and two SignalR hubs are
 * mapped. Most endpoints resolve one service from dependency injection and forward the call. The
 * Sales and Pelvilix endpoints first convert their request shapes into a JsonPosting for
 * PosService.UpdateItemSerials, or convert its results back into their own responses.
 */
using IxnoTec.Core.Hubs;
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using IxnoTec.Service;
using JsonDataClass;
using JsonDataClass.Sync;
using JsonDataClass.Pelvilix;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using Polly;
using System;
using System.Globalization;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Threading.Tasks;


internal class Program
{
    static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddWindowsService();
        builder.Services.AddHostedService<Worker>();
        builder.Services.AddHostedService<PosDataService>();

        // Binds the ServerConfig section so it can be read as IOptions<ServerConfig> after the app
        // is built.
        builder.Services.Configure<ServerConfig>(builder.Configuration.GetSection(nameof(ServerConfig)));

        // Connects to MongoDB on the local machine at its default port and authenticates against
        // the admin database.
        var mongoConnectionString = new MongoUrlBuilder
        {
            Server = new MongoServerAddress("127.0.0.1", 27017),
            Username = "<mongo-username>",
            Password = "<mongo-password>",
            DatabaseName = "Antz",
            AuthenticationSource = "admin"
        };

        // One MongoClient is shared for the whole process, and the database registration below
        // reuses it.
        builder.Services.AddSingleton<IMongoClient>(serviceProvider => new MongoClient(mongoConnectionString.ToString()));
        // Registers the IMongoDatabase for "Antz" so services can inject the database directly
        // instead of the client.
        builder.Services.AddSingleton(sp =>
        {
            var client = sp.GetRequiredService<IMongoClient>();
            return client.GetDatabase("Antz");
        });

        // Every service is a singleton, so endpoints, hubs and anything else resolving them share
        // the same instances and whatever state those instances hold.
        builder.Services.AddSingleton<SettingsService>();
        builder.Services.AddSingleton<ApiService>();
        builder.Services.AddSingleton<SyncService>();
        builder.Services.AddSingleton<ReaderService>();
        builder.Services.AddSingleton<AlarmService>();
        builder.Services.AddSingleton<SignalRService>();
        builder.Services.AddSingleton<LogService>();
        builder.Services.AddSingleton<PosService>();
        builder.Services.AddSingleton<StartupPipeline>();
        builder.Services.AddSignalR();

        var app = builder.Build();

        // Resolved from the built provider, so this is the same SettingsService instance every
        // later consumer receives.
        var settingsService = app.Services.GetRequiredService<SettingsService>();
        // Captured by the login endpoint below and used for the listen address at the end.
        var serverConfig = app.Services.GetRequiredService<IOptions<ServerConfig>>().Value;

        // Awaited before any route is served, so requests never see settings that have not been
        // loaded yet.
        await settingsService.LoadAsync(); // Load initial settings


        // Service-typed lambda parameters are filled from dependency injection on each request.
        app.MapGet("api/stations", async (ReaderService readerService) =>
        {
            return await readerService.GetStations();
        });

        // The lambda returns no value, so the caller receives an empty success response once
        // GetReaders finishes.
        app.MapGet("api/restartreaders", async (ReaderService readerService) =>
        {
            await readerService.GetReaders();
        });

        app.MapGet("api/cleartags", async (ReaderService readerService) =>
        {
            await readerService.ClearTags();
        });

        app.MapGet("api/startsync", async (SyncService syncService) =>
        {
            await syncService.StartSync();
        });

        app.MapGet("api/startevent", async (AlarmService alarmService) =>
        {
            await alarmService.StartEventSubscription();
        });

        app.MapGet("api/stopevent", async (AlarmService alarmService) =>
        {
            await alarmService.StopEventSubscription();
        });

        app.MapGet("api/checkstatus", async (ApiService apiService) =>
        {
            return await apiService.CheckStatus();
        });

        app.MapGet("api/checkreaderservicestatus", async (ReaderService readerService) =>
        {
            return await readerService.CheckReaderServiceStatus();
        });

        app.MapGet("api/checksyncservicestatus", async (SyncService syncService) =>
        {
            return await syncService.CheckSyncServiceStatus();
        });

        app.MapGet("api/checkalarmservicestatus", async (AlarmService alarmService) =>
        {
            return await alarmService.CheckAlarmServiceStatus();
        });

        app.MapGet("api/getversion", async (ApiService apiService) =>
        {
            return await apiService.GetVersion();
        });

        // posId is a simple type that is not in the route, so it binds from the query string. A
        // request without it is rejected before the lambda runs.
        app.MapGet("api/v2/Dorvanix/MarkSold/GetEpcInformationsByPos", async (string posId, PosService posService) =>
        {
            return await posService.GetEpcInformationsByPos(posId);
        });

        app.MapGet("api/v2/Dorvanix/MarkSold/GetEpcInformationsByEpc", async (string epc, string posId, PosService posService) =>
        {
            return await posService.GetEpcInformationsByEpc(epc, posId);
        });

        // Same handler as the MarkSold route above, exposed under a second path.
        app.MapGet("api/v2/sales/GetEpcInformationByEpc", async (string epc, string posId, PosService posService) =>
        {
            return await posService.GetEpcInformationsByEpc(epc, posId);
        });

        app.MapPost("api/v2/Dorvanix/MarkSold/UpdateItemSerials", async ([FromBody] JsonPosting postBody, [FromServices] PosService posService) =>
        {
            return await posService.UpdateItemSerials(postBody);
        });


        app.MapPost("api/v2/Sales/UpdateItemSerials", async ([FromBody] JsonPosting postBody, [FromServices] PosService posService) =>
        {

            // Every serial posted through this route is flagged as carrying an EPC, whatever the
            // caller sent.
            if(postBody.Serials.Count > 0)
            {
                postBody.Serials.ForEach(x =>
                {
                    x.ItemWithEpc = 1;
                });
            }

            // DateTime.MinValue is the default for an unset SalesDate, so the transaction date is
            // used in its place.
            if(postBody.SalesDate == DateTime.MinValue)
            {
                postBody.SalesDate = postBody.TransactionDate;
            }

            return await posService.UpdateItemSerials(postBody);
        });


        //Pelvilix
        app.MapGet("api/v1/pelvilix/POSUpdate/GetPOSDetails", async (
            [FromBody] PelvilixJsonGetPOSRaw record, [FromServices] PosService posService) =>
        {
            // Reuses the POS lookup and reshapes each returned serial into a detail line with a
            // fixed quantity of 1.
            var result = await posService.GetEpcInformationsByPos(record.PosId);

            var response = new PelvilixJsonGetPOSResp();

            // If the lookup fails or finds no serials, Details keeps its default value.
            if (result.Success && result.Serials.Count > 0)
            {
                response.Details = result.Serials.Select(x => new POSRawRespDetails
                {
                    EPC = x.Epc,
                    ItemCode = x.ItemMasterCode,
                    Quantity = 1
                }).ToList();
            }

            // StoreCode, PosId and RefNo are copied back from the request so the caller can match
            // the reply to its query.
            response.Success = result.Success;
            response.StoreCode = record.StoreCode;
            response.PosId = record.PosId;
            response.RefNo = record.RefNo;

            return response;
        });

        app.MapPost("api/v1/pelvilix/POSUpdate/UpdatePOSTransaction", async ([FromBody] PelvilixJsonPOSUpdate postBody, [FromServices] PosService posService) =>
        {
            var resp = new JsonSimpleResponse();

            // Both a non-empty detail list and a POSId are required. Otherwise PosService is not
            // called and a fixed error message is returned.
            if (postBody.Details.Count > 0 && !string.IsNullOrEmpty(postBody.POSId))
            {
                // A return posts each EPC with Qty -1 and a sale with Qty 1. SalesDate must be in
                // yyyyMMdd form. It is rewritten as yyyy-MM-dd, a space and SalesTime are
                // appended, and DateTime.Parse reads the result with the current culture. A
                // SalesDate in any other form makes ParseExact throw.
                var posting = new JsonPosting()
                {
                    Serials = postBody.Details.Select(x => new JsonSerialInfo2()
                    {
                        Epc = x.EPC,
                        Qty = postBody.IsReturn ? -1 : 1,
                        ItemMasterCode = x.ItemCode,
                        ItemWithEpc = 1,
                    }).ToList(),
                    Remark = postBody.RefNo,
                    PosId = postBody.POSId,
                    SalesDate = DateTime.Parse(DateTime.ParseExact(postBody.SalesDate, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + " " + postBody.SalesTime)
                };

                // The PosService result is copied into the lower-case fields of the simple
                // response.
                var transResp = await posService.UpdateItemSerials(posting);
                resp.success = transResp.Success;
                resp.message = transResp.Message;
            }
            else
            {
                resp.success = false;
                resp.message = "Serials field is empty";
            }

            return resp;
        });

        // username and password bind from the query string, not from the request body.
        app.MapPost("api/v1/Pelvilix/Authenticate/APILogin", async (string username, string password, PosService posService) =>
        {
            var resp = new PelvilixJsonAuthenticate();

            // The till logs in with the service's own user (ServerConfig.Username and Password).
            if (username != serverConfig.Username || password != serverConfig.Password)
            {
                resp.Success = false;
                resp.Message = "Invalid username or password";
                return resp;
            }

            // Uses the local clock, so the expiry is seven days from now in server local time.
            var validTill = DateTime.Now.AddDays(7);

            // The token string is the same on every successful login. ValidTill copies the local
            // date and time down to whole seconds and labels them UTC without converting them.
            resp.Token = new JsonToken()
            {
                Token = "<api-token>",
                ValidTill = new DateTime(validTill.Year, validTill.Month, validTill.Day, validTill.Hour, validTill.Minute, validTill.Second, DateTimeKind.Utc)
            };

            resp.Success = true;
            resp.Message = "Successfully login";

            return resp;
        });

        // Exposes the two SignalR hubs at fixed paths on the same host.
        app.MapHub<ServiceHub>("/ServiceHub");
        app.MapHub<PosDataHub>("/PosDataHub");

        // Blocks until shutdown, listening on plain HTTP at the host and port taken from
        // ServerConfig.
        app.Run($"http://{serverConfig.Local}:{serverConfig.Port}");
    }
}
