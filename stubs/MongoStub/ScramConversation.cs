// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using System.Security.Cryptography;
using System.Text;

namespace MongoStub;

/// <summary>
/// Server side of one SCRAM-SHA-256 (RFC 7677) conversation. The password is used as is
/// (SASLprep is the identity for plain ASCII passwords).
/// </summary>
internal sealed class ScramConversation
{
    private static readonly byte[] Salt = RandomNumberGenerator.GetBytes(16);

    private readonly string user;
    private readonly string password;
    private string clientUser;
    private string nonce;
    private string authMessagePrefix;

    public ScramConversation(string user, string password, bool skipEmptyExchange)
    {
        this.user = user;
        this.password = password;
        SkipEmptyExchange = skipEmptyExchange;
    }

    public bool SkipEmptyExchange { get; }

    /// <summary>True once the client proof has been verified (only the empty final exchange may follow).</summary>
    public bool Verified { get; private set; }

    private const int Iterations = 15000;

    /// <summary>Takes the client-first message ("n,,n=user,r=nonce") and returns the server-first message.</summary>
    public string Start(string clientFirst)
    {
        int gs2End = clientFirst.IndexOf(',', clientFirst.IndexOf(',') + 1);
        string clientFirstBare = clientFirst[(gs2End + 1)..];
        var attributes = Parse(clientFirstBare);
        clientUser = attributes['n'].Replace("=2C", ",").Replace("=3D", "=");
        nonce = attributes['r'] + Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
        string serverFirst = $"r={nonce},s={Convert.ToBase64String(Salt)},i={Iterations}";
        authMessagePrefix = clientFirstBare + "," + serverFirst + ",";
        return serverFirst;
    }

    /// <summary>Checks the client-final message; returns the server-final message ("v=...") or null when authentication fails.</summary>
    public string Finish(string clientFinal)
    {
        var attributes = Parse(clientFinal);
        int proofAt = clientFinal.LastIndexOf(",p=", StringComparison.Ordinal);
        if (nonce == null || clientUser != user || proofAt < 0 || attributes.GetValueOrDefault('r') != nonce)
        {
            return null;
        }
        byte[] authMessage = Encoding.UTF8.GetBytes(authMessagePrefix + clientFinal[..proofAt]);
        byte[] saltedPassword = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Salt, Iterations, HashAlgorithmName.SHA256, 32);
        byte[] clientKey = HMACSHA256.HashData(saltedPassword, Encoding.UTF8.GetBytes("Client Key"));
        byte[] storedKey = SHA256.HashData(clientKey);
        byte[] clientSignature = HMACSHA256.HashData(storedKey, authMessage);
        byte[] proof = Convert.FromBase64String(attributes['p']);
        if (proof.Length != clientSignature.Length)
        {
            return null;
        }
        byte[] recoveredKey = proof.Select((b, i) => (byte)(b ^ clientSignature[i])).ToArray();
        byte[] recoveredStoredKey = SHA256.HashData(recoveredKey);
        if (!CryptographicOperations.FixedTimeEquals(recoveredStoredKey, storedKey))
        {
            return null;
        }
        Verified = true;
        byte[] serverKey = HMACSHA256.HashData(saltedPassword, Encoding.UTF8.GetBytes("Server Key"));
        return "v=" + Convert.ToBase64String(HMACSHA256.HashData(serverKey, authMessage));
    }

    private static Dictionary<char, string> Parse(string message) =>
        message.Split(',').Where(p => p.Length >= 2 && p[1] == '=').GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.First()[2..]);
}
