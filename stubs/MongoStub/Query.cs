// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using MongoDB.Bson;

namespace MongoStub;

/// <summary>A command failure reported to the client as { ok: 0, errmsg, code, codeName }.</summary>
internal sealed class CommandError : Exception
{
    public CommandError(int code, string codeName, string message) : base(message)
    {
        Code = code;
        CodeName = codeName;
    }

    public int Code { get; }

    public string CodeName { get; }
}

/// <summary>Query language: filters, BSON comparison, projection, simple expressions and the $set update operator.</summary>
internal static class Query
{
    public static bool Matches(BsonDocument doc, BsonDocument filter) => filter.All(e => e.Name.StartsWith('$')
        ? throw new CommandError(2, "BadValue", $"unknown top level operator: {e.Name}")
        : MatchesField(doc.TryGetValue(e.Name, out var value) ? new List<BsonValue> { value } : new List<BsonValue>(), e.Value));

    private static bool IsOperatorDoc(BsonValue v) => v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');

    /// <summary>The values themselves plus, for arrays, their elements (how MongoDB matches array fields).</summary>
    private static IEnumerable<BsonValue> Candidates(List<BsonValue> values) =>
        values.SelectMany(v => v is BsonArray a ? a.Prepend(v) : Enumerable.Repeat(v, 1));

    private static bool MatchesField(List<BsonValue> values, BsonValue condition) =>
        IsOperatorDoc(condition) ? condition.AsBsonDocument.All(op => MatchesOperator(values, op)) : EqualsAny(values, condition);

    private static bool EqualsAny(List<BsonValue> values, BsonValue target) =>
        (target.IsBsonNull && values.Count == 0) || Candidates(values).Any(c => Compare(c, target) == 0);

    /// <summary>Range comparison: only values of the same type class compare (a date never matches $gt a string).</summary>
    private static bool CompareAny(List<BsonValue> values, BsonValue arg, Func<int, bool> test) =>
        Candidates(values).Any(c => TypeClass(c) == TypeClass(arg) && test(Compare(c, arg)));

    private static bool MatchesOperator(List<BsonValue> values, BsonElement op) => op.Name switch
    {
        "$in" => op.Value.AsBsonArray.Any(v => EqualsAny(values, v)),
        "$gt" => CompareAny(values, op.Value, c => c > 0),
        "$gte" => CompareAny(values, op.Value, c => c >= 0),
        "$lte" => CompareAny(values, op.Value, c => c <= 0),
        _ => throw new CommandError(2, "BadValue", $"unknown operator: {op.Name}"),
    };

    /// <summary>Canonical BSON order of type classes; all numeric types form one class, as in MongoDB.</summary>
    private static int TypeClass(BsonValue v) => v.BsonType switch
    {
        BsonType.MinKey => 0,
        BsonType.Null or BsonType.Undefined => 1,
        BsonType.Int32 or BsonType.Int64 or BsonType.Double or BsonType.Decimal128 => 2,
        BsonType.String or BsonType.Symbol => 3,
        BsonType.Document => 4,
        BsonType.Array => 5,
        BsonType.Binary => 6,
        BsonType.ObjectId => 7,
        BsonType.Boolean => 8,
        BsonType.DateTime => 9,
        BsonType.Timestamp => 10,
        BsonType.MaxKey => 100,
        _ => 50,
    };

    public static int Compare(BsonValue a, BsonValue b)
    {
        int classA = TypeClass(a), classB = TypeClass(b);
        return classA != classB ? classA.CompareTo(classB) : classA switch
        {
            0 or 1 or 100 => 0,
            2 => CompareNumbers(a, b),
            3 => string.CompareOrdinal(a.ToString(), b.ToString()),
            4 => CompareSequences(a.AsBsonDocument.Elements, b.AsBsonDocument.Elements),
            5 => CompareSequences(a.AsBsonArray.Select(v => new BsonElement("", v)), b.AsBsonArray.Select(v => new BsonElement("", v))),
            6 => a.AsBsonBinaryData.Bytes.AsSpan().SequenceCompareTo(b.AsBsonBinaryData.Bytes),
            7 => a.AsObjectId.CompareTo(b.AsObjectId),
            8 => a.AsBoolean.CompareTo(b.AsBoolean),
            9 => a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch),
            10 => a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value),
            _ => a.Equals(b) ? 0 : string.CompareOrdinal(a.ToString(), b.ToString()),
        };
    }

    private static int CompareNumbers(BsonValue a, BsonValue b)
    {
        if (a.BsonType is BsonType.Int32 or BsonType.Int64 && b.BsonType is BsonType.Int32 or BsonType.Int64)
        {
            return a.ToInt64().CompareTo(b.ToInt64());
        }
        bool asDecimal = (a.IsDecimal128 || b.IsDecimal128) && Math.Abs(a.ToDouble()) < 7e28 && Math.Abs(b.ToDouble()) < 7e28;
        return asDecimal ? a.ToDecimal().CompareTo(b.ToDecimal()) : a.ToDouble().CompareTo(b.ToDouble());
    }

    private static int CompareSequences(IEnumerable<BsonElement> x, IEnumerable<BsonElement> y)
    {
        var left = x.ToList();
        var right = y.ToList();
        int c = left.Zip(right, (l, r) => string.CompareOrdinal(l.Name, r.Name) switch { 0 => Compare(l.Value, r.Value), var n => n })
            .FirstOrDefault(n => n != 0);
        return c != 0 ? c : left.Count.CompareTo(right.Count);
    }

    /// <summary>Inclusion projection: the fields set to 1, and _id unless it is set to 0.</summary>
    public static BsonDocument Project(BsonDocument doc, BsonDocument projection) =>
        projection == null ? doc : new BsonDocument(doc.Where(e => projection.GetValue(e.Name, e.Name == "_id").ToBoolean()));

    /// <summary>Aggregation expression: "$field" or a constant; null when the field is missing.</summary>
    private static BsonValue Eval(BsonDocument doc, BsonValue expr) =>
        expr.IsString && expr.AsString.StartsWith('$') ? doc.GetValue(expr.AsString[1..], null) : expr;

    /// <summary>$group with an _id expression and the $sum accumulator.</summary>
    public static List<BsonDocument> Group(IEnumerable<BsonDocument> docs, BsonDocument spec)
    {
        var groups = new List<(BsonValue Key, List<BsonDocument> Docs)>();
        foreach (var doc in docs)
        {
            var key = Eval(doc, spec.GetValue("_id", BsonNull.Value)) ?? BsonNull.Value;
            var group = groups.FirstOrDefault(g => Compare(g.Key, key) == 0);
            if (group.Docs == null)
            {
                groups.Add(group = (key, new List<BsonDocument>()));
            }
            group.Docs.Add(doc);
        }
        return groups.Select(g => new BsonDocument(spec.Select(e => new BsonElement(e.Name, e.Name == "_id" ? g.Key : Accumulate(g.Docs, e.Value.AsBsonDocument.GetElement(0))))))
            .ToList();
    }

    private static BsonValue Accumulate(List<BsonDocument> docs, BsonElement op) => op.Name == "$sum"
        ? docs.Select(d => Eval(d, op.Value)).Where(v => v != null && v.IsNumeric).Aggregate((BsonValue)0, Add)
        : throw new CommandError(15952, "Location15952", $"unknown group operator '{op.Name}'");

    private static BsonValue Add(BsonValue a, BsonValue b)
    {
        if (a.IsDecimal128 || b.IsDecimal128 || a.IsDouble || b.IsDouble)
        {
            return a.IsDecimal128 || b.IsDecimal128 ? new BsonDecimal128(a.ToDecimal() + b.ToDecimal()) : new BsonDouble(a.ToDouble() + b.ToDouble());
        }
        long sum = a.ToInt64() + b.ToInt64();
        return a.IsInt32 && b.IsInt32 && sum is >= int.MinValue and <= int.MaxValue ? new BsonInt32((int)sum) : new BsonInt64(sum);
    }

    public static bool IsOperatorUpdate(BsonDocument update) => IsOperatorDoc(update);

    /// <summary>Applies $set to top-level fields in place.</summary>
    public static void ApplyUpdate(BsonDocument doc, BsonDocument update)
    {
        foreach (var op in update)
        {
            if (op.Name != "$set")
            {
                throw new CommandError(9, "FailedToParse", $"Unknown modifier: {op.Name}. Expected a valid update modifier or pipeline-style update specified as an array");
            }
            foreach (var field in op.Value.AsBsonDocument)
            {
                doc[field.Name] = field.Value;
            }
        }
    }

    /// <summary>The document an upsert starts from: the equality fields ({f: v}) of its filter.</summary>
    public static BsonDocument SeedFromFilter(BsonDocument filter) =>
        new BsonDocument(filter.Where(e => !e.Name.StartsWith('$') && !IsOperatorDoc(e.Value)));
}
