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

/// <summary>Query language: filters, BSON comparison, sort, projection, simple expressions and update operators.</summary>
internal static class Query
{
    public static readonly IComparer<BsonValue> ValueComparer = Comparer<BsonValue>.Create(Compare);

    public static bool Matches(BsonDocument doc, BsonDocument filter) => filter.All(e => e.Name switch
    {
        "$and" => e.Value.AsBsonArray.All(f => Matches(doc, f.AsBsonDocument)),
        "$or" => e.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
        "$nor" => !e.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
        "$comment" => true,
        _ when e.Name.StartsWith('$') => throw new CommandError(2, "BadValue", $"unknown top level operator: {e.Name}"),
        _ => MatchesField(Resolve(doc, e.Name), e.Value),
    });

    /// <summary>All values a dotted path reaches, descending into arrays of documents; empty when missing.</summary>
    public static List<BsonValue> Resolve(BsonValue root, string path)
    {
        var current = new List<BsonValue> { root };
        foreach (var part in path.Split('.'))
        {
            var next = new List<BsonValue>();
            foreach (var value in current)
            {
                if (value is BsonDocument d && d.TryGetValue(part, out var v))
                {
                    next.Add(v);
                }
                else if (value is BsonArray a)
                {
                    if (int.TryParse(part, out int i) && i >= 0 && i < a.Count)
                    {
                        next.Add(a[i]);
                    }
                    next.AddRange(a.OfType<BsonDocument>().Where(x => x.Contains(part)).Select(x => x[part]));
                }
            }
            current = next;
        }
        return current;
    }

    /// <summary>The value at a path (an array when several are reached) or null when missing.</summary>
    public static BsonValue GetFirst(BsonDocument doc, string path)
    {
        var values = Resolve(doc, path);
        return values.Count switch { 0 => null, 1 => values[0], _ => new BsonArray(values) };
    }

    private static bool IsOperatorDoc(BsonValue v) => v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');

    /// <summary>The values themselves plus, for arrays, their elements (how MongoDB matches array fields).</summary>
    private static IEnumerable<BsonValue> Candidates(List<BsonValue> values) =>
        values.SelectMany(v => v is BsonArray a ? a.Prepend(v) : Enumerable.Repeat(v, 1));

    private static bool MatchesField(List<BsonValue> values, BsonValue condition) =>
        IsOperatorDoc(condition) ? condition.AsBsonDocument.All(op => MatchesOperator(values, op, condition.AsBsonDocument)) : EqualsAny(values, condition);

    private static bool EqualsAny(List<BsonValue> values, BsonValue target)
    {
        if (target is BsonRegularExpression regex)
        {
            var r = regex.ToRegex();
            return Candidates(values).Any(c => (c.IsString && r.IsMatch(c.AsString)) || c.Equals(regex));
        }
        return (target.IsBsonNull && values.Count == 0) || Candidates(values).Any(c => Compare(c, target) == 0);
    }

    /// <summary>Range comparison: only values of the same type class compare (a date never matches $gt a string).</summary>
    private static bool CompareAny(List<BsonValue> values, BsonValue arg, Func<int, bool> test) =>
        (arg.IsBsonNull && test(0) && EqualsAny(values, arg)) || Candidates(values).Any(c => TypeClass(c) == TypeClass(arg) && test(Compare(c, arg)));

    private static bool MatchesOperator(List<BsonValue> values, BsonElement op, BsonDocument ops) => op.Name switch
    {
        "$eq" => EqualsAny(values, op.Value),
        "$ne" => !EqualsAny(values, op.Value),
        "$in" => op.Value.AsBsonArray.Any(v => EqualsAny(values, v)),
        "$nin" => !op.Value.AsBsonArray.Any(v => EqualsAny(values, v)),
        "$gt" => CompareAny(values, op.Value, c => c > 0),
        "$gte" => CompareAny(values, op.Value, c => c >= 0),
        "$lt" => CompareAny(values, op.Value, c => c < 0),
        "$lte" => CompareAny(values, op.Value, c => c <= 0),
        "$exists" => values.Count > 0 == op.Value.ToBoolean(),
        "$not" => !MatchesField(values, op.Value),
        "$size" => values.Any(v => v is BsonArray a && a.Count == op.Value.ToInt32()),
        "$all" => op.Value.AsBsonArray.All(v => EqualsAny(values, v)),
        "$regex" => EqualsAny(values, op.Value as BsonRegularExpression ?? new BsonRegularExpression(op.Value.AsString, ops.GetValue("$options", "").AsString)),
        "$options" => true,
        "$elemMatch" => values.OfType<BsonArray>().SelectMany(a => a).Any(e => e is BsonDocument d && !IsOperatorDoc(op.Value)
            ? Matches(d, op.Value.AsBsonDocument) : MatchesField(new List<BsonValue> { e }, op.Value)),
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

    /// <summary>Stable sort on one or more keys (1 / -1); an array sorts by its smallest element ascending, largest descending.</summary>
    public static List<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument sort)
    {
        if (sort == null || sort.ElementCount == 0)
        {
            return docs.ToList();
        }
        var keys = sort.Select(k => (k.Name, Dir: k.Value.IsNumeric && k.Value.ToDouble() < 0 ? -1 : 1)).ToList();
        return docs.Order(Comparer<BsonDocument>.Create((x, y) => keys
            .Select(k => Compare(SortKey(x, k.Name, k.Dir), SortKey(y, k.Name, k.Dir)) * k.Dir)
            .FirstOrDefault(c => c != 0))).ToList();
    }

    private static BsonValue SortKey(BsonDocument doc, string path, int dir)
    {
        var values = Resolve(doc, path).SelectMany(v => v is BsonArray a ? a : Enumerable.Repeat(v, 1)).ToList();
        return (dir > 0 ? values.Min(ValueComparer) : values.Max(ValueComparer)) ?? BsonNull.Value;
    }

    /// <summary>Simple field projection: inclusion or exclusion, _id kept unless _id: 0, "$field" references allowed.</summary>
    public static BsonDocument Project(BsonDocument doc, BsonDocument projection)
    {
        static bool IsFlag(BsonValue v) => v.IsNumeric || v.IsBoolean;
        if (projection == null || projection.ElementCount == 0)
        {
            return doc;
        }
        var result = new BsonDocument();
        if (projection.All(e => IsFlag(e.Value) && !e.Value.ToBoolean()))
        {
            result = doc.DeepClone().AsBsonDocument;
            projection.Names.ToList().ForEach(name => RemovePath(result, name));
            return result;
        }
        if (!projection.Contains("_id") && doc.Contains("_id"))
        {
            result["_id"] = doc["_id"];
        }
        foreach (var e in projection.Where(e => !IsFlag(e.Value) || e.Value.ToBoolean()))
        {
            var value = IsFlag(e.Value) ? GetFirst(doc, e.Name) : Eval(doc, e.Value);
            if (value != null)
            {
                SetPath(result, e.Name, value);
            }
        }
        return result;
    }

    /// <summary>Aggregation expression: "$path", { $literal: v }, a document of expressions or a constant; null when missing.</summary>
    public static BsonValue Eval(BsonDocument doc, BsonValue expr)
    {
        if (expr.IsString && expr.AsString.StartsWith('$'))
        {
            return GetFirst(doc, expr.AsString[1..]);
        }
        if (expr is not BsonDocument d)
        {
            return expr;
        }
        if (IsOperatorDoc(d))
        {
            return d.GetElement(0).Name == "$literal"
                ? d[0]
                : throw new CommandError(168, "InvalidPipelineOperator", $"Unrecognized expression '{d.GetElement(0).Name}'");
        }
        return new BsonDocument(d.Select(e => new BsonElement(e.Name, Eval(doc, e.Value) ?? BsonNull.Value)));
    }

    /// <summary>$group with an _id expression and the accumulators $sum, $count, $first, $last, $min, $max, $push.</summary>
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

    private static BsonValue Accumulate(List<BsonDocument> docs, BsonElement op)
    {
        var values = docs.Select(d => Eval(d, op.Value) ?? BsonNull.Value).ToList();
        var present = values.Where(v => !v.IsBsonNull).ToList();
        return op.Name switch
        {
            "$sum" => present.Where(v => v.IsNumeric).Aggregate((BsonValue)0, Add),
            "$count" => docs.Count,
            "$first" => values[0],
            "$last" => values[^1],
            "$min" => present.Min(ValueComparer) ?? BsonNull.Value,
            "$max" => present.Max(ValueComparer) ?? BsonNull.Value,
            "$push" => new BsonArray(present),
            _ => throw new CommandError(15952, "Location15952", $"unknown group operator '{op.Name}'"),
        };
    }

    private static BsonValue Add(BsonValue a, BsonValue b)
    {
        if (!a.IsNumeric || !b.IsNumeric)
        {
            throw new CommandError(14, "TypeMismatch", "Cannot apply $inc to a value of non-numeric type");
        }
        if (a.IsDecimal128 || b.IsDecimal128 || a.IsDouble || b.IsDouble)
        {
            return a.IsDecimal128 || b.IsDecimal128 ? new BsonDecimal128(a.ToDecimal() + b.ToDecimal()) : new BsonDouble(a.ToDouble() + b.ToDouble());
        }
        long sum = a.ToInt64() + b.ToInt64();
        return a.IsInt32 && b.IsInt32 && sum is >= int.MinValue and <= int.MaxValue ? new BsonInt32((int)sum) : new BsonInt64(sum);
    }

    public static bool IsOperatorUpdate(BsonDocument update) => IsOperatorDoc(update);

    /// <summary>Applies $set, $unset, $inc and $setOnInsert (top-level or dotted a.b paths) in place.</summary>
    public static void ApplyUpdate(BsonDocument doc, BsonDocument update, bool inserting)
    {
        foreach (var op in update)
        {
            if (op.Name is not ("$set" or "$unset" or "$inc" or "$setOnInsert"))
            {
                throw new CommandError(9, "FailedToParse", $"Unknown modifier: {op.Name}. Expected a valid update modifier or pipeline-style update specified as an array");
            }
            foreach (var field in op.Value.AsBsonDocument.Where(_ => op.Name != "$setOnInsert" || inserting))
            {
                var parent = Parent(doc, field.Name, op.Name != "$unset", out string leaf);
                if (op.Name == "$unset")
                {
                    parent?.Remove(leaf);
                }
                else
                {
                    parent[leaf] = op.Name == "$inc" && parent.TryGetValue(leaf, out var current) ? Add(current, field.Value) : field.Value;
                }
            }
        }
    }

    /// <summary>The document holding the last segment of a dotted path (sub-documents created when asked).</summary>
    private static BsonDocument Parent(BsonDocument doc, string path, bool create, out string leaf)
    {
        var parts = path.Split('.');
        leaf = parts[^1];
        foreach (var part in parts[..^1])
        {
            if (doc.TryGetValue(part, out var v) && v is BsonDocument sub)
            {
                doc = sub;
            }
            else if (create && (v == null || v.IsBsonNull))
            {
                doc = (BsonDocument)(doc[part] = new BsonDocument());
            }
            else
            {
                return create ? throw new CommandError(28, "PathNotViable", $"Cannot create field '{leaf}' in element {{{part}: {v}}}") : null;
            }
        }
        return doc;
    }

    public static void SetPath(BsonDocument doc, string path, BsonValue value) => Parent(doc, path, true, out string leaf)[leaf] = value;

    public static void RemovePath(BsonDocument doc, string path) => Parent(doc, path, false, out string leaf)?.Remove(leaf);

    /// <summary>The document an upsert starts from: the equality parts ({f: v}, {f: {$eq: v}}, $and) of its filter.</summary>
    public static BsonDocument SeedFromFilter(BsonDocument filter, BsonDocument seed = null)
    {
        seed ??= new BsonDocument();
        foreach (var e in filter)
        {
            var value = IsOperatorDoc(e.Value) ? e.Value.AsBsonDocument.GetValue("$eq", null) : e.Value;
            if (e.Name == "$and")
            {
                e.Value.AsBsonArray.ToList().ForEach(f => SeedFromFilter(f.AsBsonDocument, seed));
            }
            else if (!e.Name.StartsWith('$') && value != null && !value.IsBsonRegularExpression)
            {
                SetPath(seed, e.Name, value);
            }
        }
        return seed;
    }
}
