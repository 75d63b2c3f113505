/*
 * Exercises the running service's point-of-sale routes over HTTP and SignalR, seeding and
 * inspecting its MongoDB collections directly: a_item_serial for serial state, a_rfid_raw for tag
 * reads, and a_sold_serial for the sale log. Read inserts a raw read as if Reader 1 antenna 1 saw
 * the tag at the given till. Lookups fall back to the fixture's cloud stub for serials missing
 * locally, and the tests check that such serials are then written to a_item_serial. Each test
 * starts with Known and Stale received at WH01, CloudOnly absent locally and no raw reads.
 */
using CloudStub;
using JsonDataClass;
using JsonDataClass.Mongo;
using JsonDataClass.Pelvilix;
using JsonDataClass.Sync;
using Microsoft.AspNetCore.SignalR.Client;
using MongoDB.Driver;
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;

namespace IxnoTec.Tests
{
    /// <summary>
    /// S13-S17 through the running service: the till lookups, mark sold and return, the Pelvilix
    /// routes and the POS stream. Till 1 is antenna 1 of Reader 1 (BufferTime 10 s).
    /// </summary>
    [Collection("Service")]
    public class PosTests
    {
        private const string Known = "E28011700000020A1B2C8001";
        private const string Stale = "E28011700000020A1B2C8002";
        // A serial of the cloud, removed here so that only the cloud knows it.
        private const string CloudOnly = "E28011700000020A1B2C0001";
        private readonly ServiceFixture _service;

        public PosTests(ServiceFixture service)
        {
            _service = service;
            foreach (string epc in new[] { Known, Stale })
            {
                Serials.ReplaceOne(x => x.Epc == epc, new SerialModel { Epc = epc, ItemMasterCode = "SKU-8000", WarehouseCode = "WH01", IsReceived = true }, new ReplaceOptions { IsUpsert = true });
            }
            // CloudOnly is deleted on every run because a lookup that reaches the cloud stores it
            // locally.
            Serials.DeleteMany(x => x.Epc == CloudOnly);
            Raw.DeleteMany(FilterDefinition<RawSerialModel>.Empty);
        }

        private IMongoCollection<SerialModel> Serials => _service.Db.GetCollection<SerialModel>("a_item_serial");
        private IMongoCollection<RawSerialModel> Raw => _service.Db.GetCollection<RawSerialModel>("a_rfid_raw");
        private IMongoCollection<MarkSoldSerialModel> Sold => _service.Db.GetCollection<MarkSoldSerialModel>("a_sold_serial");

        private void Read(string epc, string till, int secondsAgo = 0)
        {
            // CreatedDate is moved back by secondsAgo in local time, which is how a read is made
            // older than the till's buffer.
            Raw.InsertOne(new RawSerialModel { Epc = epc, PosId = "Reader 1", Antenna = 1, AntennaName = new List<string> { till }, CreatedDate = DateTime.Now.AddSeconds(-secondsAgo) });
        }

        private async Task<JsonPostingResponse> Post(string route, object body)
        {
            var response = await _service.Http.PostAsJsonAsync(route, body);
            return await response.Content.ReadFromJsonAsync<JsonPostingResponse>();
        }

        [Fact]
        public async Task Till_lookup_returns_current_reads_local_first_then_from_the_cloud()
        {
            Read(Known, "1");
            // At 60 seconds old, this read is past the 10-second buffer, so Stale must not be
            // returned.
            Read(Stale, "1", 60);
            Read(CloudOnly, "1");

            var resp = await _service.Get<JsonSerialInfoResponse>("api/v2/Dorvanix/MarkSold/GetEpcInformationsByPos?posId=1");

            Assert.True(resp.Success);
            // Order() sorts the EPCs, so the check does not depend on the order the service
            // returns them in.
            Assert.Equal(new[] { CloudOnly, Known }, resp.Serials.Select(s => s.Epc).Order());
            // CloudOnly, absent locally, comes from the cloud with SKU-1001 and is now stored in
            // a_item_serial.
            Assert.Equal("SKU-1001", Serials.Find(x => x.Epc == CloudOnly).Single().ItemMasterCode);
            // Every raw read is consumed, the stale one too, which is why the repeated lookup
            // below finds nothing for till 1.
            Assert.Equal(0, Raw.CountDocuments(FilterDefinition<RawSerialModel>.Empty));

            Assert.Equal("No valid scanned serials found for PosId: 1", (await _service.Get<JsonSerialInfoResponse>("api/v2/Dorvanix/MarkSold/GetEpcInformationsByPos?posId=1")).Message);
            // Till 99 has no reader configured, which gives a different message from a till that
            // merely has no reads.
            Assert.Equal("Reader settings is empty", (await _service.Get<JsonSerialInfoResponse>("api/v2/Dorvanix/MarkSold/GetEpcInformationsByPos?posId=99")).Message);
        }

        [Fact]
        public async Task Epc_lookup_answers_from_local_serials_and_else_from_the_cloud()
        {
            // Known is answered locally with its seeded SKU-8000, while CloudOnly goes through the
            // sales route and must come from the cloud.
            var local = await _service.Get<JsonSerialInfoResponse>($"api/v2/Dorvanix/MarkSold/GetEpcInformationsByEpc?epc={Known}&posId=1");
            var cloud = await _service.Get<JsonSerialInfoResponse>($"api/v2/sales/GetEpcInformationByEpc?epc={CloudOnly}&posId=1");
            var unknown = await _service.Get<JsonSerialInfoResponse>("api/v2/sales/GetEpcInformationByEpc?epc=E28011700000020A1B2C8999&posId=1");

            Assert.Equal("SKU-8000", Assert.Single(local.Serials).ItemMasterCode);
            Assert.Equal("SKU-1001", Assert.Single(cloud.Serials).ItemMasterCode);
            Assert.NotNull(Serials.Find(x => x.Epc == CloudOnly).FirstOrDefault());
            // An EPC that neither store knows gives this message.
            Assert.Equal("Serial not found", unknown.Message);

            // A brand no sync has listed: with EnableBrandSync off the cloud's answer is kept.
            const string OtherBrand = "E28011700000020A1B2C8099";
            _service.Cloud.AddSerial(new CloudSerial { Epc = OtherBrand, ItemMasterCode = "SKU-8099", WarehouseCode = "WH01", ItemBrandId = 99, BinId = 809, IsReceived = true });
            try
            {
                var other = await _service.Get<JsonSerialInfoResponse>($"api/v2/sales/GetEpcInformationByEpc?epc={OtherBrand}&posId=1");
                Assert.Equal("SKU-8099", Assert.Single(other.Serials).ItemMasterCode);
            }
            finally
            {
                // The EPC is removed from the cloud and also locally, since the lookup stored it,
                // whether or not the assert passed.
                _service.Cloud.Change(d => d.Serials.RemoveAll(s => s.Epc == OtherBrand));
                Serials.DeleteMany(x => x.Epc == OtherBrand);
            }
        }

        [Fact]
        public async Task A_sale_and_a_return_are_logged_and_flip_the_serial()
        {
            var sale = await Post("api/v2/Dorvanix/MarkSold/UpdateItemSerials", new JsonPosting
            {
                PosId = "1",
                Remark = "R-1",
                SalesDate = DateTime.Now,
                Serials = new List<JsonSerialInfo2> { new JsonSerialInfo2 { Epc = Known, ItemMasterCode = "SKU-8000", Qty = 1, ItemWithEpc = 1 } }
            });
            Assert.True(sale.Success);
            var sold = Serials.Find(x => x.Epc == Known).Single();
            // A sale (Qty 1) marks the serial sold and no longer received, and writes a sold log
            // carrying the PosId and Remark.
            Assert.True(sold.IsSold);
            Assert.False(sold.IsReceived);
            Assert.Contains(Sold.Find(x => x.Epc == Known).ToList(), s => s.Qty == 1 && s.PosId == "1" && s.Remark == "R-1");

            // The sales route marks every line as tagged and takes the transaction date.
            var back = await Post("api/v2/Sales/UpdateItemSerials", new JsonPosting
            {
                PosId = "1",
                TransactionDate = DateTime.Now,
                Serials = new List<JsonSerialInfo2> { new JsonSerialInfo2 { Epc = Known, ItemMasterCode = "SKU-8000", Qty = -1 } }
            });
            Assert.True(back.Success);
            var returned = Serials.Find(x => x.Epc == Known).Single();
            // The return (Qty -1) flips both flags back, leaving Known as the constructor seeded
            // it.
            Assert.False(returned.IsSold);
            Assert.True(returned.IsReceived);
        }

        [Fact]
        public async Task A_bad_post_writes_nothing_and_says_why()
        {
            long before = Sold.CountDocuments(FilterDefinition<MarkSoldSerialModel>.Empty);
            var lines = new List<JsonSerialInfo2>
            {
                new JsonSerialInfo2 { Epc = Known, Qty = 1, ItemWithEpc = 1 },
                new JsonSerialInfo2 { Epc = Stale, Qty = 2, ItemWithEpc = 1 }
            };

            // Qty 2 is neither 1 nor -1, so the whole post is refused, the valid first line
            // included, as the final assert on Known shows.
            var badQty = await Post("api/v2/Dorvanix/MarkSold/UpdateItemSerials", new JsonPosting { PosId = "1", SalesDate = DateTime.Now, Serials = lines });
            var noDate = await Post("api/v2/Dorvanix/MarkSold/UpdateItemSerials", new JsonPosting { PosId = "1", Serials = lines.Take(1).ToList() });
            // No Serials are given.
            var empty = await Post("api/v2/Dorvanix/MarkSold/UpdateItemSerials", new JsonPosting { PosId = "1", SalesDate = DateTime.Now });

            Assert.Equal("Please check serials qty field. (1 for sale / -1 for return)", badQty.Message);
            Assert.Equal("Please check serials sale date", noDate.Message);
            Assert.Equal("Serials field is empty", empty.Message);
            Assert.Equal(before, Sold.CountDocuments(FilterDefinition<MarkSoldSerialModel>.Empty));
            Assert.False(Serials.Find(x => x.Epc == Known).Single().IsSold);
        }

        [Fact]
        public async Task Pelvilix_routes_read_the_till_post_a_sale_and_log_in()
        {
            Read(Known, "1");
            // This is a GET carrying a JSON body, so the request message is built by hand, because
            // GetAsync cannot send content.
            var request = new HttpRequestMessage(HttpMethod.Get, "api/v1/pelvilix/POSUpdate/GetPOSDetails")
            {
                Content = JsonContent.Create(new PelvilixJsonGetPOSRaw { PosId = "1", StoreCode = "WH01", RefNo = "REF-1" })
            };
            var details = await (await _service.Http.SendAsync(request)).Content.ReadFromJsonAsync<PelvilixJsonGetPOSResp>();

            Assert.True(details.Success);
            Assert.Equal("REF-1", details.RefNo);
            // The Known read at till 1 comes back as the single detail line with quantity 1, and
            // the RefNo is echoed.
            var line = Assert.Single(details.Details);
            Assert.Equal(Known, line.EPC);
            Assert.Equal(1, line.Quantity);

            var update = await _service.Http.PostAsJsonAsync("api/v1/pelvilix/POSUpdate/UpdatePOSTransaction", new PelvilixJsonPOSUpdate
            {
                POSId = "1",
                RefNo = "REF-1",
                SalesDate = DateTime.Now.ToString("yyyyMMdd"),
                SalesTime = "14:30:00",
                Details = new List<PelvilixJsonPOSUpdateDetail> { new PelvilixJsonPOSUpdateDetail { EPC = Known, ItemCode = "SKU-8000" } }
            });
            var simple = await update.Content.ReadFromJsonAsync<JsonSimpleResponse>();
            Assert.True(simple.success);
            Assert.True(Serials.Find(x => x.Epc == Known).Single().IsSold);
            // The service keeps Singapore time.
            Assert.Contains(Sold.Find(x => x.Epc == Known).ToList(), s => s.Remark == "REF-1" && TimeZoneInfo.ConvertTimeBySystemTimeZoneId(s.CreatedDate.Value, "Singapore Standard Time").TimeOfDay == new TimeSpan(14, 30, 0));

            // Credentials go in the query string: store01 with store01-pass gets the expected
            // token, and a wrong password gets Success false and no token.
            var login = await (await _service.Http.PostAsync("api/v1/Pelvilix/Authenticate/APILogin?username=store01&password=store01-pass", null)).Content.ReadFromJsonAsync<PelvilixJsonAuthenticate>();
            Assert.True(login.Success);
            Assert.Equal("<api-token>", login.Token.Token);
            var refused = await (await _service.Http.PostAsync("api/v1/Pelvilix/Authenticate/APILogin?username=store01&password=pos", null)).Content.ReadFromJsonAsync<PelvilixJsonAuthenticate>();
            Assert.False(refused.Success);
            Assert.Null(refused.Token);
        }

        [Fact]
        public async Task A_started_till_stream_gets_its_known_items_and_unknown_ones_are_fetched()
        {
            var data = new ConcurrentQueue<string>();
            var answers = new ConcurrentQueue<string>();
            // There are two hub clients: till authenticates for till 1 and starts its stream,
            // while idle authenticates for till 2 and never starts one.
            await using var till = new HubConnectionBuilder().WithUrl(_service.ServiceUrl + "PosDataHub").Build();
            await using var idle = new HubConnectionBuilder().WithUrl(_service.ServiceUrl + "PosDataHub").Build();
            var handshake = new TaskCompletionSource<bool>();
            till.On<JsonElement>("Handshake", _ => handshake.TrySetResult(true));
            till.On<JsonElement>("ReceiveData", item => data.Enqueue(item.GetProperty("epc").GetString()));
            idle.On<JsonElement>("ReceiveData", item => data.Enqueue("idle:" + item.GetProperty("epc").GetString()));
            idle.On<JsonElement>("Authenticate", answer => answers.Enqueue("idle:" + answer.GetProperty("isSuccess").GetBoolean()));
            till.On<JsonElement>("Authenticate", answer => answers.Enqueue("till:" + answer.GetProperty("isSuccess").GetBoolean()));
            await till.StartAsync();
            await idle.StartAsync();
            // Waits for the hub's Handshake on till before invoking anything, failing after five
            // seconds.
            await handshake.Task.WaitAsync(TimeSpan.FromSeconds(5));

            await idle.InvokeAsync("Authenticate", "wrong-key", 2);
            await idle.InvokeAsync("Authenticate", "<POS_API_KEY>", 2);
            await till.InvokeAsync("Authenticate", "<POS_API_KEY>", 1);
            await till.InvokeAsync("ManageStream", "start");
            await _service.WaitFor(() => Task.FromResult(answers.Count == 3));
            // The wrong key is refused and the accepted one passes, for both till numbers.
            Assert.Equal(new[] { "idle:False", "idle:True", "till:True" }, answers);

            Read(Known, "1");
            Read(CloudOnly, "1");
            // Stale is read at till 2, which idle is authenticated for but has not started
            // streaming.
            Read(Stale, "2");
            // Waits until Known has been pushed to till and CloudOnly, unknown locally, has been
            // fetched into a_item_serial.
            await _service.WaitFor(() => Task.FromResult(data.Contains(Known) && Serials.Find(x => x.Epc == CloudOnly).Any()));

            await till.InvokeAsync("ManageStream", "stop");
            Read(Known, "1");
            // This pause gives the read made after stop time to arrive if the stop had not taken
            // effect.
            await Task.Delay(1500);
            // Exactly one Known is expected: CloudOnly was not pushed in this window, idle got
            // nothing for till 2, and the read after stop was not sent.
            Assert.Equal(new[] { Known }, data);
        }
    }
}
