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

/// <summary>Runs database commands: the first key of the command document names it, $db gives the database.</summary>
internal sealed class CommandProcessor
{
    private static readonly HashSet<string> OpenCommands = new() { "hello", "isMaster", "saslStart", "saslContinue" };
    private static readonly HashSet<string> WriteCommands = new() { "insert", "update", "delete", "drop", "createIndexes" };

    private readonly Store store;
    private readonly string user;
    private readonly string password;
    private readonly Action changed;

    public CommandProcessor(Store store, string user, string password, Action changed)
    {
        this.store = store;
        this.user = user;
        this.password = password;
        this.changed = changed;
    }

    public BsonDocument Execute(ConnectionState conn, BsonDocument cmd)
    {
        string name = cmd.ElementCount > 0 ? cmd.GetElement(0).Name : "";
        string db = cmd.GetValue("$db", "admin").AsString;
        BsonDocument reply;
        try
        {
            if (!conn.Authenticated && !OpenCommands.Contains(name))
            {
                throw new CommandError(13, "Unauthorized", $"command {name} requires authentication");
            }
            // Every command runs under one lock on the store, so commands from different
            // connections run one at a time, unlike a MongoDB server, which runs them
            // concurrently.
            lock (store)
            {
                reply = Dispatch(conn, name, db, cmd);
                if (WriteCommands.Contains(name))
                {
                    changed();
                }
            }
        }
        catch (Exception e)
        {
            var error = e as CommandError ?? new CommandError(2, "BadValue", e.Message);
            reply = new BsonDocument { { "ok", 0.0 }, { "errmsg", error.Message }, { "code", error.Code }, { "codeName", error.CodeName } };
        }
        return reply;
    }

    private BsonDocument Dispatch(ConnectionState conn, string name, string db, BsonDocument cmd) => name switch
    {
        "hello" or "isMaster" => Hello(conn, cmd),
        "saslStart" => SaslStart(conn, cmd),
        "saslContinue" => SaslContinue(conn, cmd),
        "find" => Find(db, cmd),
        "aggregate" => Aggregate(db, cmd),
        "insert" => Insert(db, cmd),
        "update" => Update(db, cmd),
        "delete" => Delete(db, cmd),
        "drop" => Drop(db, cmd),
        "createIndexes" => CreateIndexes(db, cmd),
        _ => throw new CommandError(59, "CommandNotFound", $"no such command: '{name}'"),
    };

    private static BsonDocument Ok(params (string Name, BsonValue Value)[] fields)
    {
        var reply = new BsonDocument(fields.Select(f => new BsonElement(f.Name, f.Value ?? BsonNull.Value)));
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
        // speculativeAuthenticate is ignored on purpose: the driver then runs saslStart / saslContinue itself.
        if (cmd.GetValue("saslSupportedMechs", "").ToString().EndsWith("." + user, StringComparison.Ordinal))
        {
            reply["saslSupportedMechs"] = new BsonArray { "SCRAM-SHA-256" };
        }
        reply["ok"] = 1.0;
        return reply;
    }

    private static string Payload(BsonDocument cmd) =>
        cmd.GetValue("payload", "") is BsonBinaryData binary ? Encoding.UTF8.GetString(binary.Bytes) : cmd.GetValue("payload", "").AsString;

    private static BsonDocument SaslReply(bool done, string payload) =>
        Ok(("conversationId", 1), ("done", done), ("payload", new BsonBinaryData(Encoding.UTF8.GetBytes(payload))));

    private BsonDocument SaslStart(ConnectionState conn, BsonDocument cmd)
    {
        string mechanism = cmd.GetValue("mechanism", "").AsString;
        // Only SCRAM-SHA-256 is accepted here, so a client that asks for SCRAM-SHA-1 gets
        // MechanismUnavailable, unlike a MongoDB server, which enables both mechanisms by default.
        if (mechanism != "SCRAM-SHA-256")
        {
            throw new CommandError(334, "MechanismUnavailable", $"Received authentication for mechanism {mechanism} which is not enabled");
        }
        bool skipEmptyExchange = cmd.GetValue("options", new BsonDocument()).AsBsonDocument.GetValue("skipEmptyExchange", false).ToBoolean();
        conn.Scram = new ScramConversation(user, password, skipEmptyExchange);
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
        return filter == null ? docs : docs.Where(d => Query.Matches(d, filter));
    }

    /// <summary>Replies with the whole result in the first batch, so no cursor stays open.</summary>
    private static BsonDocument CursorReply(string ns, IEnumerable<BsonDocument> docs) =>
        Ok(("cursor", new BsonDocument { { "firstBatch", new BsonArray(docs) }, { "id", 0L }, { "ns", ns } }));

    private BsonDocument Find(string db, BsonDocument cmd)
    {
        string collection = cmd["find"].AsString;
        // Only filter, limit and projection are read, so sort, skip and the other find options are
        // ignored, unlike a MongoDB server, which applies them.
        long limit = cmd.GetValue("limit", 0).ToInt64();
        var projection = cmd.GetValue("projection", null) as BsonDocument;
        var docs = Filtered(db, collection, cmd.GetValue("filter", null) as BsonDocument)
            .Take(limit == 0 ? int.MaxValue : (int)Math.Abs(limit))
            .Select(d => Query.Project(d, projection));
        return CursorReply(db + "." + collection, docs);
    }

    private BsonDocument Aggregate(string db, BsonDocument cmd)
    {
        string collection = cmd["aggregate"].AsString;
        var docs = Filtered(db, collection, null).ToList();
        foreach (var stage in cmd.GetValue("pipeline", new BsonArray()).AsBsonArray)
        {
            var op = stage.AsBsonDocument.GetElement(0);
            // Only $match, $limit and $group are known here, and any other stage fails with
            // Location40324, unlike a MongoDB server, which supports many more stages such as
            // $sort, $project and $skip.
            docs = op.Name switch
            {
                "$match" => docs.Where(d => Query.Matches(d, op.Value.AsBsonDocument)).ToList(),
                "$limit" => docs.Take(op.Value.ToInt32()).ToList(),
                "$group" => Query.Group(docs, op.Value.AsBsonDocument),
                _ => throw new CommandError(40324, "Location40324", $"Unrecognized pipeline stage name: '{op.Name}'"),
            };
        }
        return CursorReply(db + "." + collection, docs);
    }

    /// <summary>Runs each operation of a write command collecting writeErrors; ordered writes stop at the first error.</summary>
    private static BsonDocument RunWrites(BsonDocument cmd, string field, Func<int, BsonDocument, int> apply)
    {
        int n = 0;
        var errors = new BsonArray();
        var items = cmd.GetValue(field, new BsonArray()).AsBsonArray;
        for (int i = 0; i < items.Count && (errors.Count == 0 || !cmd.GetValue("ordered", true).ToBoolean()); i++)
        {
            try
            {
                n += apply(i, items[i].AsBsonDocument);
            }
            catch (CommandError e)
            {
                errors.Add(new BsonDocument { { "index", i }, { "code", e.Code }, { "errmsg", e.Message } });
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
        var coll = store.GetOrCreate(db, cmd["insert"].AsString);
        return RunWrites(cmd, "documents", (_, doc) =>
        {
            Store.EnsureId(doc);
            Store.CheckUnique(db + "." + cmd["insert"], coll, doc, null);
            coll.Docs.Add(doc);
            return 1;
        });
    }

    private BsonDocument Update(string db, BsonDocument cmd)
    {
        string collection = cmd["update"].AsString;
        int modified = 0;
        var upserted = new BsonArray();
        var reply = RunWrites(cmd, "updates", (i, op) =>
        {
            var q = op.GetValue("q", new BsonDocument()).AsBsonDocument;
            var u = op["u"] as BsonDocument ?? throw new CommandError(9, "FailedToParse", "pipeline-style updates are not supported by the MongoDB stand-in");
            var coll = store.Get(db, collection) ?? new CollectionData();
            var matches = coll.Docs.Where(d => Query.Matches(d, q)).Take(op.GetValue("multi", false).ToBoolean() ? int.MaxValue : 1).ToList();
            if (matches.Count == 0 && op.GetValue("upsert", false).ToBoolean())
            {
                var seed = Query.SeedFromFilter(q);
                var doc = Updated(Query.IsOperatorUpdate(u) ? seed : new BsonDocument(seed.Where(e => e.Name == "_id")), u);
                coll = store.GetOrCreate(db, collection);
                Store.CheckUnique(db + "." + collection, coll, doc, null);
                coll.Docs.Add(doc);
                upserted.Add(new BsonDocument { { "index", i }, { "_id", doc["_id"] } });
                return 1;
            }
            foreach (var old in matches)
            {
                var doc = Updated(old, u);
                if (!doc.Equals(old))
                {
                    Store.CheckUnique(db + "." + collection, coll, doc, old);
                    coll.Docs[coll.Docs.FindIndex(d => ReferenceEquals(d, old))] = doc;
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

    /// <summary>A new document: original with update operators applied, or the replacement keeping the original _id (first).</summary>
    private static BsonDocument Updated(BsonDocument original, BsonDocument u)
    {
        var doc = (Query.IsOperatorUpdate(u) ? original : u).DeepClone().AsBsonDocument;
        if (Query.IsOperatorUpdate(u))
        {
            Query.ApplyUpdate(doc, u);
        }
        var id = doc.GetValue("_id", original.GetValue("_id", null) ?? ObjectId.GenerateNewId());
        if (original.Contains("_id") && Query.Compare(id, original["_id"]) != 0)
        {
            throw new CommandError(66, "ImmutableField", $"After applying the update, the (immutable) field '_id' was found to have been altered to _id: {id}");
        }
        doc.Remove("_id");
        doc.InsertAt(0, new BsonElement("_id", id));
        return doc;
    }

    private BsonDocument Delete(string db, BsonDocument cmd)
    {
        var coll = store.Get(db, cmd["delete"].AsString) ?? new CollectionData();
        return RunWrites(cmd, "deletes", (_, op) =>
        {
            var q = op.GetValue("q", new BsonDocument()).AsBsonDocument;
            var matches = coll.Docs.Where(d => Query.Matches(d, q)).Take(op.GetValue("limit", 0).ToInt32() == 1 ? 1 : int.MaxValue);
            return coll.Docs.RemoveAll(matches.ToHashSet(ReferenceEqualityComparer.Instance).Contains);
        });
    }

    private BsonDocument Drop(string db, BsonDocument cmd)
    {
        string collection = cmd["drop"].AsString;
        var coll = store.Get(db, collection) ?? throw new CommandError(26, "NamespaceNotFound", "ns not found");
        store.Databases[db].Remove(collection);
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
}
