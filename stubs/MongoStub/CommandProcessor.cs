// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using System.Text;
using MongoDB.Bson;

namespace MongoStub;

/// <summary>Per-connection state: id reported by hello, authentication and the SASL conversation under way.</summary>
internal sealed class ConnectionState
{
    public int Id { get; init; }

    public bool Authenticated { get; set; }

    public ScramConversation Scram { get; set; }
}

/// <summary>Runs database commands (the first key of the command document names it, $db the database).</summary>
internal sealed class CommandProcessor
{
    private const int DefaultBatchSize = 101;
    private const int MaxBatchBytes = 15 * 1024 * 1024;

    private static readonly HashSet<string> OpenCommands = new()
    {
        "hello", "isMaster", "ismaster", "saslStart", "saslContinue", "ping", "buildInfo", "buildinfo", "endSessions",
    };

    private static readonly HashSet<string> WriteCommands = new()
    {
        "insert", "update", "delete", "drop", "create", "createIndexes", "dropIndexes", "dropDatabase",
    };

    private readonly Store store;
    private readonly string user;
    private readonly string password;
    private readonly Action save;
    private readonly Dictionary<long, (string Ns, Queue<BsonDocument> Docs)> cursors = new();
    private long lastCursorId = 7000;

    public CommandProcessor(Store store, string user, string password, Action save)
    {
        this.store = store;
        this.user = user;
        this.password = password;
        this.save = save;
    }

    public Action<string> Log { get; set; }

    public void Clear()
    {
        lock (store)
        {
            store.Databases.Clear();
            cursors.Clear();
            save();
        }
    }

    public BsonDocument Execute(ConnectionState conn, BsonDocument cmd)
    {
        string name = cmd.ElementCount > 0 ? cmd.GetElement(0).Name : "";
        string db = cmd.GetValue("$db", "admin").AsString;
        Log?.Invoke($"[conn{conn.Id}] {db} <- {Shorten(cmd)}");
        BsonDocument reply;
        try
        {
            if (!conn.Authenticated && !string.IsNullOrEmpty(user) && !OpenCommands.Contains(name))
            {
                throw new CommandError(13, "Unauthorized", $"command {name} requires authentication");
            }
            lock (store)
            {
                reply = Dispatch(conn, name, db, cmd);
                if (WriteCommands.Contains(name))
                {
                    save();
                }
            }
        }
        catch (CommandError e)
        {
            reply = new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", e.Code }, { "codeName", e.CodeName } };
        }
        catch (Exception e)
        {
            Log?.Invoke(e.ToString());
            reply = new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", 2 }, { "codeName", "BadValue" } };
        }
        Log?.Invoke($"[conn{conn.Id}] {db} -> {Shorten(reply)}");
        return reply;
    }

    private static string Shorten(BsonDocument doc)
    {
        string json = doc.ToString();
        return json.Length > 600 ? json[..600] + "..." : json;
    }

    private BsonDocument Dispatch(ConnectionState conn, string name, string db, BsonDocument cmd) => name switch
    {
        "hello" or "isMaster" or "ismaster" => Hello(conn, cmd),
        "saslStart" => SaslStart(conn, cmd),
        "saslContinue" => SaslContinue(conn, cmd),
        "ping" or "endSessions" => Ok(),
        "buildInfo" or "buildinfo" => Ok(("version", "7.0.0"), ("versionArray", new BsonArray { 7, 0, 0, 0 }), ("bits", 64), ("maxBsonObjectSize", 16777216)),
        "find" => Find(db, cmd),
        "getMore" => GetMore(cmd),
        "killCursors" => KillCursors(cmd),
        "aggregate" => Aggregate(db, cmd),
        "count" => Ok(("n", Filtered(db, cmd["count"].AsString, cmd.GetValue("query", null) as BsonDocument)
            .Skip(cmd.GetValue("skip", 0).ToInt32()).Take(cmd.GetValue("limit", 0).ToInt32() is > 0 and var l ? l : int.MaxValue).Count())),
        "distinct" => Distinct(db, cmd),
        "insert" => Insert(db, cmd),
        "update" => Update(db, cmd),
        "delete" => Delete(db, cmd),
        "create" => Create(db, cmd),
        "drop" => Drop(db, cmd),
        "dropDatabase" => Ok(("dropped", store.Databases.Remove(db) ? db : null)),
        "createIndexes" => CreateIndexes(db, cmd),
        "listIndexes" => ListIndexes(db, cmd),
        "dropIndexes" => DropIndexes(db, cmd),
        "listCollections" => ListCollections(db, cmd),
        "listDatabases" => ListDatabases(cmd),
        _ => throw new CommandError(59, "CommandNotFound", $"no such command: '{name}'"),
    };

    private static BsonDocument Ok(params (string Name, BsonValue Value)[] fields)
    {
        var reply = new BsonDocument();
        foreach (var (fieldName, value) in fields)
        {
            reply.Add(fieldName, value ?? BsonNull.Value);
        }
        reply.Add("ok", 1.0);
        return reply;
    }

    private BsonDocument Hello(ConnectionState conn, BsonDocument cmd)
    {
        var reply = new BsonDocument
        {
            { "helloOk", true }, { "ismaster", true }, { "isWritablePrimary", true },
            { "maxBsonObjectSize", 16777216 }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
            { "localTime", DateTime.UtcNow }, { "logicalSessionTimeoutMinutes", 30 }, { "connectionId", conn.Id },
            { "minWireVersion", 0 }, { "maxWireVersion", 21 }, { "readOnly", false },
        };
        // Speculative authentication is ignored: the driver then runs saslStart/saslContinue itself.
        if (cmd.TryGetValue("saslSupportedMechs", out var mechs) && mechs.IsString && mechs.AsString.EndsWith("." + user, StringComparison.Ordinal))
        {
            reply["saslSupportedMechs"] = new BsonArray { "SCRAM-SHA-256", "SCRAM-SHA-1" };
        }
        reply["ok"] = 1.0;
        return reply;
    }

    private static string Payload(BsonDocument cmd)
    {
        var payload = cmd.GetValue("payload", "");
        return payload.IsBsonBinaryData ? Encoding.UTF8.GetString(payload.AsBsonBinaryData.Bytes) : payload.AsString;
    }

    private static BsonDocument SaslReply(bool done, string payload) =>
        Ok(("conversationId", 1), ("done", done), ("payload", new BsonBinaryData(Encoding.UTF8.GetBytes(payload))));

    private BsonDocument SaslStart(ConnectionState conn, BsonDocument cmd)
    {
        string mechanism = cmd.GetValue("mechanism", "").AsString;
        if (!ScramConversation.IsSupported(mechanism))
        {
            throw new CommandError(334, "MechanismUnavailable", $"Received authentication for mechanism {mechanism} which is not enabled");
        }
        var options = cmd.GetValue("options", new BsonDocument()).AsBsonDocument;
        conn.Scram = new ScramConversation(mechanism, user, password, options.GetValue("skipEmptyExchange", false).ToBoolean());
        return SaslReply(false, conn.Scram.Start(Payload(cmd)));
    }

    private BsonDocument SaslContinue(ConnectionState conn, BsonDocument cmd)
    {
        var scram = conn.Scram ?? throw new CommandError(17, "ProtocolError", "No SASL session state found");
        if (scram.Verified)
        {
            conn.Scram = null;
            return SaslReply(true, "");
        }
        string serverFinal = scram.Finish(Payload(cmd));
        if (serverFinal == null)
        {
            conn.Scram = null;
            throw new CommandError(18, "AuthenticationFailed", "Authentication failed.");
        }
        conn.Authenticated = true;
        return SaslReply(scram.SkipEmptyExchange, serverFinal);
    }

    private IEnumerable<BsonDocument> Filtered(string db, string collection, BsonDocument filter)
    {
        var docs = store.Get(db, collection)?.Docs ?? new List<BsonDocument>();
        return filter == null || filter.ElementCount == 0 ? docs : docs.Where(d => Query.Matches(d, filter));
    }

    /// <summary>Replies with a first batch and parks the rest under a new cursor id for getMore.</summary>
    private BsonDocument CursorReply(string ns, IEnumerable<BsonDocument> docs, int batchSize, bool singleBatch = false)
    {
        var remaining = new Queue<BsonDocument>(docs);
        var batch = TakeBatch(remaining, batchSize);
        long id = 0;
        if (remaining.Count > 0 && !singleBatch)
        {
            id = ++lastCursorId;
            cursors[id] = (ns, remaining);
        }
        return Ok(("cursor", new BsonDocument { { "firstBatch", batch }, { "id", id }, { "ns", ns } }));
    }

    private static BsonArray TakeBatch(Queue<BsonDocument> remaining, int batchSize)
    {
        var batch = new BsonArray();
        long bytes = 0;
        while (remaining.Count > 0 && batch.Count < batchSize && (batch.Count == 0 || bytes < MaxBatchBytes))
        {
            var doc = remaining.Dequeue();
            bytes += doc.ToBson().Length;
            batch.Add(doc);
        }
        return batch;
    }

    private static int BatchSize(BsonDocument spec) => spec != null && spec.TryGetValue("batchSize", out var size) ? size.ToInt32() : DefaultBatchSize;

    private BsonDocument Find(string db, BsonDocument cmd)
    {
        string collection = cmd["find"].AsString;
        var docs = Query.Sort(Filtered(db, collection, cmd.GetValue("filter", null) as BsonDocument), cmd.GetValue("sort", null) as BsonDocument)
            .Skip(cmd.GetValue("skip", 0).ToInt32());
        long limit = cmd.GetValue("limit", 0).ToInt64();
        if (limit != 0)
        {
            docs = docs.Take((int)Math.Abs(limit));
        }
        var projection = cmd.GetValue("projection", null) as BsonDocument;
        bool singleBatch = limit < 0 || cmd.GetValue("singleBatch", false).ToBoolean();
        return CursorReply(db + "." + collection, docs.Select(d => Query.Project(d, projection)), BatchSize(cmd), singleBatch);
    }

    private BsonDocument GetMore(BsonDocument cmd)
    {
        long id = cmd["getMore"].ToInt64();
        if (!cursors.TryGetValue(id, out var cursor))
        {
            throw new CommandError(43, "CursorNotFound", $"cursor id {id} not found");
        }
        int batchSize = cmd.GetValue("batchSize", 0).ToInt32();
        var batch = TakeBatch(cursor.Docs, batchSize > 0 ? batchSize : int.MaxValue);
        if (cursor.Docs.Count == 0)
        {
            cursors.Remove(id);
            id = 0;
        }
        return Ok(("cursor", new BsonDocument { { "nextBatch", batch }, { "id", id }, { "ns", cursor.Ns } }));
    }

    private BsonDocument KillCursors(BsonDocument cmd)
    {
        var ids = cmd.GetValue("cursors", new BsonArray()).AsBsonArray;
        var killed = new BsonArray(ids.Where(id => cursors.Remove(id.ToInt64())));
        return Ok(("cursorsKilled", killed), ("cursorsNotFound", new BsonArray(ids.Where(id => !killed.Contains(id)))),
            ("cursorsAlive", new BsonArray()), ("cursorsUnknown", new BsonArray()));
    }

    private BsonDocument Aggregate(string db, BsonDocument cmd)
    {
        if (!cmd["aggregate"].IsString)
        {
            throw new CommandError(2, "BadValue", "the MongoDB stand-in only supports collection aggregations");
        }
        string collection = cmd["aggregate"].AsString;
        IEnumerable<BsonDocument> docs = Filtered(db, collection, null);
        foreach (var stage in cmd.GetValue("pipeline", new BsonArray()).AsBsonArray)
        {
            var op = stage.AsBsonDocument.GetElement(0);
            docs = op.Name switch
            {
                "$match" => docs.Where(d => Query.Matches(d, op.Value.AsBsonDocument)).ToList(),
                "$sort" => Query.Sort(docs, op.Value.AsBsonDocument),
                "$skip" => docs.Skip(op.Value.ToInt32()).ToList(),
                "$limit" => docs.Take(op.Value.ToInt32()).ToList(),
                "$project" => docs.Select(d => Query.Project(d, op.Value.AsBsonDocument)).ToList(),
                "$group" => Query.Group(docs, op.Value.AsBsonDocument),
                "$count" => docs.Any() ? new List<BsonDocument> { new(op.Value.AsString, docs.Count()) } : new List<BsonDocument>(),
                _ => throw new CommandError(40324, "Location40324", $"Unrecognized pipeline stage name: '{op.Name}'"),
            };
        }
        return CursorReply(db + "." + collection, docs, BatchSize(cmd.GetValue("cursor", null) as BsonDocument));
    }

    private BsonDocument Distinct(string db, BsonDocument cmd)
    {
        var values = new BsonArray();
        string key = cmd["key"].AsString;
        foreach (var doc in Filtered(db, cmd["distinct"].AsString, cmd.GetValue("query", null) as BsonDocument))
        {
            foreach (var value in Query.Resolve(doc, key).SelectMany(v => v is BsonArray a ? a : Enumerable.Repeat(v, 1)))
            {
                if (!values.Any(x => Query.Compare(x, value) == 0))
                {
                    values.Add(value);
                }
            }
        }
        return Ok(("values", values));
    }

    /// <summary>Runs each operation of a write command, collecting writeErrors; ordered writes stop at the first error.</summary>
    private static BsonDocument RunWrites(BsonDocument cmd, string field, Func<int, BsonDocument, int> apply)
    {
        int n = 0;
        bool ordered = cmd.GetValue("ordered", true).ToBoolean();
        var errors = new BsonArray();
        var items = cmd.GetValue(field, new BsonArray()).AsBsonArray;
        for (int i = 0; i < items.Count; i++)
        {
            try
            {
                n += apply(i, items[i].AsBsonDocument);
            }
            catch (CommandError e)
            {
                errors.Add(new BsonDocument { { "index", i }, { "code", e.Code }, { "errmsg", e.Message } });
                if (ordered)
                {
                    break;
                }
            }
        }
        var reply = new BsonDocument("n", n);
        if (errors.Count > 0)
        {
            reply["writeErrors"] = errors;
        }
        reply["ok"] = 1.0;
        return reply;
    }

    private BsonDocument Insert(string db, BsonDocument cmd)
    {
        string collection = cmd["insert"].AsString;
        var coll = store.GetOrCreate(db, collection);
        return RunWrites(cmd, "documents", (_, doc) =>
        {
            Store.EnsureId(doc);
            Store.CheckUnique(db + "." + collection, coll, doc, null);
            coll.Docs.Add(doc);
            return 1;
        });
    }

    private BsonDocument Update(string db, BsonDocument cmd)
    {
        string collection = cmd["update"].AsString, ns = db + "." + collection;
        int modified = 0;
        var upserted = new BsonArray();
        var reply = RunWrites(cmd, "updates", (i, op) =>
        {
            var q = op.GetValue("q", new BsonDocument()).AsBsonDocument;
            var u = op["u"] as BsonDocument ?? throw new CommandError(9, "FailedToParse", "pipeline-style updates are not supported by the MongoDB stand-in");
            bool isOperator = Query.IsOperatorUpdate(u);
            var coll = store.Get(db, collection);
            var matches = coll?.Docs.Where(d => Query.Matches(d, q)).Take(op.GetValue("multi", false).ToBoolean() ? int.MaxValue : 1).ToList() ?? new List<BsonDocument>();
            if (matches.Count == 0 && op.GetValue("upsert", false).ToBoolean())
            {
                var seed = Query.SeedFromFilter(q);
                var doc = isOperator ? seed : u.DeepClone().AsBsonDocument;
                if (isOperator)
                {
                    Query.ApplyUpdate(doc, u, true);
                }
                else if (!doc.Contains("_id") && seed.Contains("_id"))
                {
                    doc.InsertAt(0, new BsonElement("_id", seed["_id"]));
                }
                if (doc.Contains("_id") && doc.IndexOfName("_id") > 0)
                {
                    var id = doc["_id"];
                    doc.Remove("_id");
                    doc.InsertAt(0, new BsonElement("_id", id));
                }
                Store.EnsureId(doc);
                coll = store.GetOrCreate(db, collection);
                Store.CheckUnique(ns, coll, doc, null);
                coll.Docs.Add(doc);
                upserted.Add(new BsonDocument { { "index", i }, { "_id", doc["_id"] } });
                return 1;
            }
            foreach (var old in matches)
            {
                var updated = isOperator ? old.DeepClone().AsBsonDocument : u.DeepClone().AsBsonDocument;
                if (isOperator)
                {
                    Query.ApplyUpdate(updated, u, false);
                }
                else if (!updated.Contains("_id"))
                {
                    updated.InsertAt(0, new BsonElement("_id", old["_id"]));
                }
                if (!updated.TryGetValue("_id", out var newId) || Query.Compare(newId, old["_id"]) != 0)
                {
                    throw new CommandError(66, "ImmutableField", $"After applying the update, the (immutable) field '_id' was found to have been altered to _id: {newId}");
                }
                if (!updated.Equals(old))
                {
                    Store.CheckUnique(ns, coll, updated, old);
                    coll.Docs[coll.Docs.FindIndex(d => ReferenceEquals(d, old))] = updated;
                    modified++;
                }
            }
            return matches.Count;
        });
        reply.InsertAt(1, new BsonElement("nModified", modified));
        if (upserted.Count > 0)
        {
            reply.InsertAt(2, new BsonElement("upserted", upserted));
        }
        return reply;
    }

    private BsonDocument Delete(string db, BsonDocument cmd)
    {
        var coll = store.Get(db, cmd["delete"].AsString);
        return RunWrites(cmd, "deletes", (_, op) =>
        {
            var q = op.GetValue("q", new BsonDocument()).AsBsonDocument;
            int limit = op.GetValue("limit", 0).ToInt32();
            var matches = coll?.Docs.Where(d => Query.Matches(d, q)).Take(limit == 1 ? 1 : int.MaxValue).ToHashSet(ReferenceEqualityComparer.Instance);
            return coll?.Docs.RemoveAll(matches.Contains) ?? 0;
        });
    }

    private BsonDocument Create(string db, BsonDocument cmd)
    {
        string collection = cmd["create"].AsString;
        if (store.Get(db, collection) != null)
        {
            throw new CommandError(48, "NamespaceExists", $"Collection {db}.{collection} already exists.");
        }
        store.GetOrCreate(db, collection);
        return Ok();
    }

    private BsonDocument Drop(string db, BsonDocument cmd)
    {
        string collection = cmd["drop"].AsString;
        var coll = store.Get(db, collection) ?? throw new CommandError(26, "NamespaceNotFound", "ns not found");
        store.Databases[db].Remove(collection);
        if (store.Databases[db].Count == 0)
        {
            store.Databases.Remove(db);
        }
        return Ok(("nIndexesWas", coll.Indexes.Count + 1), ("ns", db + "." + collection));
    }

    private BsonDocument CreateIndexes(string db, BsonDocument cmd)
    {
        string collection = cmd["createIndexes"].AsString;
        bool created = store.Get(db, collection) == null;
        var coll = store.GetOrCreate(db, collection);
        int before = coll.Indexes.Count + 1;
        foreach (var spec in cmd["indexes"].AsBsonArray.Select(s => s.AsBsonDocument))
        {
            var key = spec["key"].AsBsonDocument;
            string name = spec.GetValue("name", string.Join("_", key.Select(k => $"{k.Name}_{k.Value}"))).AsString;
            if (name == "_id_" || coll.Indexes.Any(i => i["name"].AsString == name))
            {
                continue;
            }
            var index = new BsonDocument { { "v", 2 }, { "key", key }, { "name", name } };
            index.AddRange(spec.Where(e => e.Name is not ("v" or "key" or "name")));
            coll.Indexes.Add(index);
            try
            {
                coll.Docs.ForEach(doc => Store.CheckUnique(db + "." + collection, coll, doc, doc));
            }
            catch (CommandError e)
            {
                coll.Indexes.Remove(index);
                throw new CommandError(e.Code, e.CodeName, "Index build failed: " + e.Message);
            }
        }
        return Ok(("numIndexesBefore", before), ("numIndexesAfter", coll.Indexes.Count + 1), ("createdCollectionAutomatically", created));
    }

    private BsonDocument ListIndexes(string db, BsonDocument cmd)
    {
        string collection = cmd["listIndexes"].AsString;
        var coll = store.Get(db, collection) ?? throw new CommandError(26, "NamespaceNotFound", $"ns does not exist: {db}.{collection}");
        return CursorReply(db + "." + collection, coll.Indexes.Prepend(Store.IdIndex), BatchSize(cmd.GetValue("cursor", null) as BsonDocument));
    }

    private BsonDocument DropIndexes(string db, BsonDocument cmd)
    {
        var coll = store.Get(db, cmd["dropIndexes"].AsString) ?? throw new CommandError(26, "NamespaceNotFound", "ns not found");
        int before = coll.Indexes.Count + 1;
        var target = cmd.GetValue("index", "*");
        if (target.IsString && target.AsString == "*")
        {
            coll.Indexes.Clear();
        }
        else if (coll.Indexes.RemoveAll(i => (target.IsString ? i["name"] : i["key"]).Equals(target)) == 0)
        {
            throw new CommandError(27, "IndexNotFound", $"index not found with name [{target}]");
        }
        return Ok(("nIndexesWas", before));
    }

    private BsonDocument ListCollections(string db, BsonDocument cmd)
    {
        var filter = cmd.GetValue("filter", null) as BsonDocument ?? new BsonDocument();
        bool nameOnly = cmd.GetValue("nameOnly", false).ToBoolean();
        var names = store.Databases.TryGetValue(db, out var colls) ? colls.Keys.ToList() : new List<string>();
        var infos = names.Select(n => nameOnly
                ? new BsonDocument { { "name", n }, { "type", "collection" } }
                : new BsonDocument
                {
                    { "name", n }, { "type", "collection" }, { "options", new BsonDocument() },
                    { "info", new BsonDocument("readOnly", false) }, { "idIndex", Store.IdIndex },
                })
            .Where(info => Query.Matches(info, filter));
        return CursorReply(db + ".$cmd.listCollections", infos, BatchSize(cmd.GetValue("cursor", null) as BsonDocument));
    }

    private BsonDocument ListDatabases(BsonDocument cmd)
    {
        var filter = cmd.GetValue("filter", null) as BsonDocument ?? new BsonDocument();
        var databases = store.Databases
            .Select(d => new BsonDocument { { "name", d.Key }, { "sizeOnDisk", (long)d.Value.Values.Sum(c => c.Docs.Count) * 1024 }, { "empty", d.Value.Count == 0 } })
            .Where(d => Query.Matches(d, filter))
            .ToList();
        if (cmd.GetValue("nameOnly", false).ToBoolean())
        {
            databases = databases.Select(d => new BsonDocument("name", d["name"])).ToList();
        }
        return Ok(("databases", new BsonArray(databases)), ("totalSize", databases.Sum(d => d.GetValue("sizeOnDisk", 0L).ToInt64())));
    }
}
