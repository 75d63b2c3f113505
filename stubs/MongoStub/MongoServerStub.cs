// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoStub;

/// <summary>
/// A small MongoDB server speaking the wire protocol (OP_MSG, legacy OP_QUERY handshake) on 127.0.0.1,
/// with SCRAM authentication for one user and in-memory data optionally kept in an Extended JSON file.
/// Usage: <c>using var server = new MongoServerStub(27099, user, password, null); server.Start();</c>
/// </summary>
public sealed class MongoServerStub : IDisposable
{
    private const int OpReply = 1;
    private const int OpQuery = 2004;
    private const int OpMsg = 2013;
    private const int MaxMessageSize = 48000000;

    private readonly string dataFile;
    private readonly Store store = new();
    private readonly CommandProcessor processor;
    private readonly ConcurrentDictionary<int, TcpClient> clients = new();
    private TcpListener listener;
    private Timer saveTimer;
    private bool dirty;
    private CancellationTokenSource cancellation;
    private int lastConnectionId;
    private int lastRequestId;

    /// <param name="port">TCP port on 127.0.0.1 (0 picks a free one, see <see cref="Port"/> after Start).</param>
    /// <param name="user">The only user, for any authentication database (usually admin).</param>
    /// <param name="password">Its password.</param>
    /// <param name="dataFile">Extended JSON file loaded now if it exists, saved within 250 ms of a write and on Stop; null keeps data in memory only.</param>
    public MongoServerStub(int port, string user, string password, string dataFile = null)
    {
        Port = port;
        this.dataFile = dataFile;
        processor = new CommandProcessor(store, user, password, () => dirty = true);
        store.Load(dataFile);
    }

    public int Port { get; private set; }

    public void Start()
    {
        if (listener != null)
        {
            return;
        }
        listener = new TcpListener(IPAddress.Loopback, Port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        cancellation = new CancellationTokenSource();
        saveTimer = new Timer(_ => Flush(), null, 250, 250);
        _ = AcceptLoopAsync(listener, cancellation.Token);
    }

    /// <summary>Stops listening, closes every connection and saves the data file.</summary>
    public void Stop()
    {
        if (listener == null)
        {
            return;
        }
        cancellation.Cancel();
        saveTimer.Dispose();
        listener.Stop();
        listener = null;
        foreach (var client in clients.Values)
        {
            client.Dispose();
        }
        Flush();
    }

    public void Dispose() => Stop();

    private void Flush()
    {
        lock (store)
        {
            if (dirty)
            {
                store.Save(dataFile);
                dirty = false;
            }
        }
    }

    private async Task AcceptLoopAsync(TcpListener server, CancellationToken token)
    {
        try
        {
            while (true)
            {
                _ = HandleConnectionAsync(await server.AcceptTcpClientAsync(token), token);
            }
        }
        catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException or SocketException)
        {
            // Stop() closed the listener.
        }
    }

    private async Task HandleConnectionAsync(TcpClient client, CancellationToken token)
    {
        var conn = new ConnectionState { Id = Interlocked.Increment(ref lastConnectionId) };
        clients[conn.Id] = client;
        try
        {
            client.NoDelay = true;
            var stream = client.GetStream();
            var header = new byte[16];
            while (!token.IsCancellationRequested)
            {
                await stream.ReadExactlyAsync(header, token);
                int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                if (length < 16 || length > MaxMessageSize)
                {
                    throw new InvalidDataException($"bad message length {length}");
                }
                var body = new byte[length - 16];
                await stream.ReadExactlyAsync(body, token);
                int requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                int opCode = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12));
                var reply = HandleMessage(conn, requestId, opCode, body);
                if (reply != null)
                {
                    await stream.WriteAsync(reply, token);
                }
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or OperationCanceledException or ObjectDisposedException or SocketException)
        {
            // The client disconnected or Stop() closed the connection.
        }
        finally
        {
            clients.TryRemove(conn.Id, out _);
            client.Dispose();
        }
    }

    private byte[] HandleMessage(ConnectionState conn, int requestId, int opCode, byte[] body)
    {
        if (opCode == OpQuery)
        {
            // Legacy handshake: flags, "db.$cmd", numberToSkip, numberToReturn, query document (maybe wrapped in $query).
            int pos = 4;
            string fullName = ReadCString(body, ref pos);
            pos += 8;
            var query = ReadDocument(body, ref pos);
            if (query.ElementCount > 0 && query.GetElement(0).Name is "$query" or "query" && query[0].IsBsonDocument)
            {
                query = query[0].AsBsonDocument;
            }
            int dot = fullName.IndexOf('.');
            query["$db"] = dot < 0 ? fullName : fullName[..dot];
            var result = fullName.EndsWith(".$cmd", StringComparison.Ordinal)
                ? processor.Execute(conn, query)
                : new BsonDocument { { "$err", "OP_QUERY is only supported for commands" }, { "code", 352 }, { "ok", 0.0 } };
            var prefix = new byte[20]; // responseFlags, cursorID, startingFrom, numberReturned = 1
            BinaryPrimitives.WriteInt32LittleEndian(prefix.AsSpan(16), 1);
            return Frame(requestId, OpReply, prefix, result.ToBson());
        }
        if (opCode != OpMsg)
        {
            throw new InvalidDataException($"unsupported opCode {opCode}");
        }
        int flags = BinaryPrimitives.ReadInt32LittleEndian(body);
        int end = body.Length - ((flags & 1) != 0 ? 4 : 0); // checksumPresent: CRC-32C trails the sections
        int at = 4;
        BsonDocument command = null;
        var sequences = new List<(string Name, BsonArray Docs)>();
        while (at < end)
        {
            byte kind = body[at++];
            if (kind == 0)
            {
                command = ReadDocument(body, ref at);
            }
            else if (kind == 1)
            {
                int sectionEnd = at + BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(at));
                at += 4;
                string identifier = ReadCString(body, ref at);
                var docs = new BsonArray();
                while (at < sectionEnd)
                {
                    docs.Add(ReadDocument(body, ref at));
                }
                sequences.Add((identifier, docs));
            }
            else
            {
                throw new InvalidDataException($"unsupported OP_MSG section kind {kind}");
            }
        }
        command ??= new BsonDocument();
        foreach (var (name, docs) in sequences)
        {
            command[name] = docs;
        }
        var reply = processor.Execute(conn, command);
        if ((flags & 2) != 0)
        {
            return null; // moreToCome: unacknowledged, no reply
        }
        return Frame(requestId, OpMsg, new byte[5], reply.ToBson()); // flagBits 0, section kind 0
    }

    private byte[] Frame(int responseTo, int opCode, byte[] prefix, byte[] document)
    {
        var message = new byte[16 + prefix.Length + document.Length];
        BinaryPrimitives.WriteInt32LittleEndian(message, message.Length);
        BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(4), Interlocked.Increment(ref lastRequestId));
        BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(8), responseTo);
        BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(12), opCode);
        prefix.CopyTo(message, 16);
        document.CopyTo(message, 16 + prefix.Length);
        return message;
    }

    private static string ReadCString(byte[] buffer, ref int pos)
    {
        int end = Array.IndexOf(buffer, (byte)0, pos);
        string value = Encoding.UTF8.GetString(buffer, pos, end - pos);
        pos = end + 1;
        return value;
    }

    private static BsonDocument ReadDocument(byte[] buffer, ref int pos)
    {
        int length = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(pos));
        using var stream = new MemoryStream(buffer, pos, length, false);
        pos += length;
        return BsonSerializer.Deserialize<BsonDocument>(stream);
    }
}
