// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using MongoDB.Bson;
using MongoDB.Bson.IO;

namespace MongoStub;

/// <summary>One collection: its documents in insertion order and its index definitions (the implicit _id_ index excluded).</summary>
internal sealed class CollectionData
{
    public List<BsonDocument> Docs { get; } = new();

    public List<BsonDocument> Indexes { get; } = new();
}

/// <summary>
/// In-memory data (database -> collection -> documents) and its Extended JSON data file:
/// { "db": { "coll": [ docs ], "$indexes": { "coll": [ { "key": { "f": 1 }, "name": "f_1", "unique": true } ] } } }.
/// Callers lock the Store instance around every access.
/// </summary>
internal sealed class Store
{
    private static readonly BsonDocument IdIndex = new() { { "v", 2 }, { "key", new BsonDocument("_id", 1) }, { "name", "_id_" } };

    private const string IndexesKey = "$indexes";

    public Dictionary<string, Dictionary<string, CollectionData>> Databases { get; } = new(StringComparer.Ordinal);

    public CollectionData Get(string db, string collection) =>
        Databases.TryGetValue(db, out var colls) && colls.TryGetValue(collection, out var coll) ? coll : null;

    public CollectionData GetOrCreate(string db, string collection)
    {
        if (!Databases.TryGetValue(db, out var colls))
        {
            Databases[db] = colls = new Dictionary<string, CollectionData>(StringComparer.Ordinal);
        }
        if (!colls.TryGetValue(collection, out var coll))
        {
            colls[collection] = coll = new CollectionData();
        }
        return coll;
    }

    public static void EnsureId(BsonDocument doc)
    {
        if (!doc.Contains("_id"))
        {
            doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
        }
    }

    /// <summary>Throws E11000 when doc collides with a document other than self on _id or a unique index (missing counts as null).</summary>
    public static void CheckUnique(string ns, CollectionData coll, BsonDocument doc, BsonDocument self)
    {
        foreach (var index in coll.Indexes.Where(i => i.GetValue("unique", false).ToBoolean()).Prepend(IdIndex))
        {
            var keySpec = index["key"].AsBsonDocument;
            var key = KeyOf(doc, keySpec);
            if (coll.Docs.Any(other => !ReferenceEquals(other, self) && Query.Compare(KeyOf(other, keySpec), key) == 0))
            {
                var dupKey = new BsonDocument(keySpec.Names.Select(n => new BsonElement(n, KeyValue(doc, n))));
                throw new CommandError(11000, "DuplicateKey", $"E11000 duplicate key error collection: {ns} index: {index["name"]} dup key: {dupKey}");
            }
        }
    }

    private static BsonValue KeyOf(BsonDocument doc, BsonDocument keySpec) =>
        keySpec.ElementCount == 1 ? KeyValue(doc, keySpec.GetElement(0).Name) : new BsonArray(keySpec.Names.Select(n => KeyValue(doc, n)));

    private static BsonValue KeyValue(BsonDocument doc, string field) => doc.GetValue(field, BsonNull.Value);

    /// <summary>Loads the data file if there is one (path may be null); documents without _id get one.</summary>
    public void Load(string path)
    {
        string json = path != null && File.Exists(path) ? File.ReadAllText(path) : "";
        foreach (var db in string.IsNullOrWhiteSpace(json) ? new BsonDocument() : BsonDocument.Parse(json))
        {
            var colls = db.Value.AsBsonDocument;
            var indexes = colls.GetValue(IndexesKey, new BsonDocument()).AsBsonDocument;
            foreach (var coll in colls.Where(c => c.Name != IndexesKey))
            {
                var data = GetOrCreate(db.Name, coll.Name);
                foreach (var doc in coll.Value.AsBsonArray)
                {
                    EnsureId(doc.AsBsonDocument);
                    data.Docs.Add(doc.AsBsonDocument);
                }
                if (indexes.TryGetValue(coll.Name, out var specs))
                {
                    data.Indexes.AddRange(specs.AsBsonArray.Select(s => s.AsBsonDocument));
                }
            }
        }
    }

    /// <summary>Writes the data file atomically (temp file + rename); does nothing when path is null.</summary>
    public void Save(string path)
    {
        if (path == null)
        {
            return;
        }
        var root = new BsonDocument();
        foreach (var (dbName, colls) in Databases)
        {
            var db = new BsonDocument();
            var indexes = new BsonDocument();
            foreach (var (name, coll) in colls)
            {
                db[name] = new BsonArray(coll.Docs);
                if (coll.Indexes.Count > 0)
                {
                    indexes[name] = new BsonArray(coll.Indexes);
                }
            }
            if (indexes.ElementCount > 0)
            {
                db[IndexesKey] = indexes;
            }
            root[dbName] = db;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        string temp = path + ".tmp";
        File.WriteAllText(temp, root.ToJson(new JsonWriterSettings { OutputMode = JsonOutputMode.CanonicalExtendedJson, Indent = true }));
        File.Move(temp, path, true);
    }
}
