// Stands in for the company's cloud API so the service can run and be tested on this machine.
// CloudData is what the stand-in knows and what it was sent, kept in one JSON file.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using IxnoTec.Core.Models;
using JsonDataClass;
using JsonDataClass.Sync;

namespace CloudStub
{
    public class CloudUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// An issued bearer token. RefreshToken is null once it has been used.
    /// </summary>
    public class CloudToken
    {
        public string Username { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ValidTill { get; set; }
    }

    /// <summary>
    /// An item serial as the cloud keeps it. Dates are wall-clock times of the cloud.
    /// </summary>
    public class CloudSerial
    {
        public long ItemSerialId { get; set; }
        public string Epc { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public string Description { get; set; }
        public string WarehouseCode { get; set; }
        public int ItemBrandId { get; set; }
        public long BinId { get; set; }
        public bool IsReceived { get; set; }
        public bool IsSold { get; set; }
        public DateTime? UpdatedDate { get; set; }

        public JsonSerialSoldInfo ToJson()
        {
            return new JsonSerialSoldInfo
            {
                ItemSerialId = ItemSerialId,
                Epc = Epc,
                ItemMasterCode = ItemMasterCode,
                ItemUomCode = ItemUomCode,
                Description = Description,
                WarehouseCode = WarehouseCode,
                ItemBrandId = ItemBrandId,
                IsReceived = IsReceived,
                IsSold = IsSold,
                UpdatedDate = UpdatedDate
            };
        }
    }

    /// <summary>
    /// One call the service made on the ReaderStatusHub.
    /// </summary>
    public class ReaderStatusCall
    {
        public string Method { get; set; }
        public int ReaderId { get; set; }
        public string Antennas { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// The cloud's data. Members may be read and changed directly while nothing is running; while
    /// the server runs, use the methods here (or Change/Read), which hold the lock.
    /// </summary>
    public class CloudData
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            PropertyNameCaseInsensitive = true
        };

        private readonly object _gate = new object();

        /// <summary>
        /// The file that changes are saved to, or null to keep them in memory only.
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; set; }

        public int TokenLifetimeMinutes { get; set; } = 60;
        /// <summary>
        /// When true the mark-sold and anti-theft uploads answer Success false, Message "Rejected".
        /// </summary>
        public bool RejectPostings { get; set; }

        /// <summary>
        /// How many postings were refused while RejectPostings was on.
        /// </summary>
        public int RejectedPostings { get; set; }

        /// <summary>
        /// When true the serial pages (GetSerialBySyncDateApi) answer 500.
        /// </summary>
        public bool FailSerialFetch { get; set; }

        /// <summary>
        /// The settings route handed out at login (AuthHeader.GetMiddlewareSettingsApi).
        /// </summary>
        public string GetMiddlewareSettingsApi { get; set; } = "V2/MarkSold/GetMiddlewareSettings";
        public JsonReaderSettingsResponseV2 Settings { get; set; } = new JsonReaderSettingsResponseV2();
        public JsonVersionResponse Version { get; set; } = new JsonVersionResponse { Version = "1000" };
        public List<CloudUser> Users { get; set; } = new List<CloudUser>();
        public List<RfidStation> Stations { get; set; } = new List<RfidStation>();
        public List<CloudSerial> Serials { get; set; } = new List<CloudSerial>();
        public List<CloudToken> Tokens { get; set; } = new List<CloudToken>();

        // What arrived from the service.
        public List<JsonSerialInfo2> MarkSoldPostings { get; set; } = new List<JsonSerialInfo2>();
        public List<JsonSerialInfo2> AntiTheftLogs { get; set; } = new List<JsonSerialInfo2>();
        public List<ReaderStatusCall> ReaderStatusCalls { get; set; } = new List<ReaderStatusCall>();

        /// <summary>
        /// Reads a data file; later changes are saved back to it when save is true.
        /// </summary>
        public static CloudData Load(string path, bool save = true)
        {
            var data = JsonSerializer.Deserialize<CloudData>(File.ReadAllText(path), Json) ?? new CloudData();
            data.FilePath = save ? path : null;
            return data;
        }

        /// <summary>
        /// The sample data file shipped next to the stand-in's assembly.
        /// </summary>
        public static string DefaultFile => Path.Combine(AppContext.BaseDirectory, "cloud-data.json");

        public void Save()
        {
            if (FilePath == null)
            {
                return;
            }
            lock (_gate)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(this, Json));
            }
        }

        public string ToJson()
        {
            lock (_gate)
            {
                return JsonSerializer.Serialize(this, Json);
            }
        }

        /// <summary>
        /// Runs a change under the lock, then saves.
        /// </summary>
        public void Change(Action<CloudData> change)
        {
            lock (_gate)
            {
                change(this);
            }
            Save();
        }

        public T Read<T>(Func<CloudData, T> read)
        {
            lock (_gate)
            {
                return read(this);
            }
        }

        public void AddStation(RfidStation station)
        {
            Change(d => d.Stations.Add(station));
        }

        /// <summary>
        /// Adds a serial; an ItemSerialId of 0 gets the next free id.
        /// </summary>
        public void AddSerial(CloudSerial serial)
        {
            Change(d =>
            {
                if (serial.ItemSerialId == 0)
                {
                    serial.ItemSerialId = d.Serials.Count == 0 ? 1 : d.Serials.Max(s => s.ItemSerialId) + 1;
                }
                d.Serials.Add(serial);
            });
        }

        public CloudSerial FindSerial(string epc)
        {
            return Read(d => d.Serials.FirstOrDefault(s => string.Equals(s.Epc, epc, StringComparison.OrdinalIgnoreCase)));
        }

        public List<JsonSerialInfo2> GetMarkSoldPostings()
        {
            return Read(d => d.MarkSoldPostings.ToList());
        }

        public List<JsonSerialInfo2> GetAntiTheftLogs()
        {
            return Read(d => d.AntiTheftLogs.ToList());
        }

        public List<ReaderStatusCall> GetReaderStatusCalls()
        {
            return Read(d => d.ReaderStatusCalls.ToList());
        }

        /// <summary>
        /// Issues a token for the user, or for the owner of an unused refresh token (which is then
        /// used up). Returns null when neither matches.
        /// </summary>
        public CloudToken IssueToken(string username, string password, string refreshToken)
        {
            CloudToken token = null;
            Change(d =>
            {
                string owner = null;
                if (refreshToken != null)
                {
                    var old = d.Tokens.FirstOrDefault(t => t.RefreshToken != null && t.RefreshToken == refreshToken);
                    if (old != null)
                    {
                        old.RefreshToken = null;
                        owner = old.Username;
                    }
                }
                else if (d.Users.Any(u => u.Username == username && u.Password == password))
                {
                    owner = username;
                }
                if (owner == null)
                {
                    return;
                }
                d.Tokens.RemoveAll(t => t.RefreshToken == null && t.ValidTill < DateTime.UtcNow);
                token = new CloudToken
                {
                    Username = owner,
                    Token = NewSecret(),
                    RefreshToken = NewSecret(),
                    ValidTill = DateTime.UtcNow.AddMinutes(d.TokenLifetimeMinutes)
                };
                d.Tokens.Add(token);
            });
            return token;
        }

        public bool IsValidToken(string token)
        {
            return Read(d => d.Tokens.Any(t => t.Token == token && t.ValidTill > DateTime.UtcNow));
        }

        private static string NewSecret()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        }
    }
}
