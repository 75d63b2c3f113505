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

/// <summary>Query language: filters, comparison, sort, projection, simple expressions and update operators.</summary>
internal static class Query
{
    public static bool Matches(BsonDocument doc, BsonDocument filter)
    {
        foreach (var e in filter)
        {
            bool ok = e.Name switch
            {
                "$and" => e.Value.AsBsonArray.All(f => Matches(doc, f.AsBsonDocument)),
                "$or" => e.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
                "$nor" => !e.Value.AsBsonArray.Any(f => Matches(doc, f.AsBsonDocument)),
                "$comment" => true,
                _ when e.Name.StartsWith('$') => throw new CommandError(2, "BadValue", $"unknown top level operator: {e.Name}"),
                _ => MatchesField(Resolve(doc, e.Name), e.Value),
            };
            if (!ok)
            {
                return false;
            }
        }
        return true;
    }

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

    private static bool IsOperatorDoc(BsonValue v) =>
        v is BsonDocument d && d.ElementCount > 0 && d.GetElement(0).Name.StartsWith('$');

    private static IEnumerable<BsonValue> Candidates(List<BsonValue> values) =>
        values.SelectMany(v => v is BsonArray a ? a.Prepend(v) : Enumerable.Repeat(v, 1));

    private static bool MatchesField(List<BsonValue> values, BsonValue condition)
    {
        if (!IsOperatorDoc(condition))
        {
            return EqualsAny(values, condition);
        }
        var ops = condition.AsBsonDocument;
        return ops.All(op => MatchesOperator(values, op.Name, op.Value, ops));
    }

    private static bool EqualsAny(List<BsonValue> values, BsonValue target)
    {
        if (target is BsonRegularExpression regex)
        {
            var r = regex.ToRegex();
            return Candidates(values).Any(c => (c.IsString && r.IsMatch(c.AsString)) || c.Equals(regex));
        }
        return (target.IsBsonNull && values.Count == 0) || Candidates(values).Any(c => Compare(c, target) == 0);
    }

    private static bool CompareAny(List<BsonValue> values, BsonValue arg, Func<int, bool> test) =>
        (arg.IsBsonNull && test(0) && EqualsAny(values, arg))
        || Candidates(values).Any(c => TypeClass(c) == TypeClass(arg) && test(Compare(c, arg)));

    private static bool MatchesOperator(List<BsonValue> values, string op, BsonValue arg, BsonDocument ops)
    {
        switch (op)
        {
            case "$eq": return EqualsAny(values, arg);
            case "$ne": return !EqualsAny(values, arg);
            case "$in": return arg.AsBsonArray.Any(a => EqualsAny(values, a));
            case "$nin": return !arg.AsBsonArray.Any(a => EqualsAny(values, a));
            case "$gt": return CompareAny(values, arg, c => c > 0);
            case "$gte": return CompareAny(values, arg, c => c >= 0);
            case "$lt": return CompareAny(values, arg, c => c < 0);
            case "$lte": return CompareAny(values, arg, c => c <= 0);
            case "$exists": return (values.Count > 0) == arg.ToBoolean();
            case "$not": return !MatchesField(values, arg);
            case "$size": return values.Any(v => v is BsonArray a && a.Count == arg.ToInt32());
            case "$all": return arg.AsBsonArray.All(a => EqualsAny(values, a));
            case "$options": return true;
            case "$regex":
                var regex = arg as BsonRegularExpression ?? new BsonRegularExpression(arg.AsString, ops.GetValue("$options", "").AsString);
                return EqualsAny(values, regex);
            case "$elemMatch":
                return values.OfType<BsonArray>().SelectMany(a => a).Any(e => IsOperatorDoc(arg)
                    ? MatchesField(new List<BsonValue> { e }, arg)
                    : e is BsonDocument d && Matches(d, arg.AsBsonDocument));
            default: throw new CommandError(2, "BadValue", $"unknown operator: {op}");
        }
    }

    /// <summary>Canonical BSON sort order of type classes (numbers form one class, like MongoDB).</summary>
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
        BsonType.RegularExpression => 11,
        BsonType.MaxKey => 100,
        _ => 50,
    };

    public static int Compare(BsonValue a, BsonValue b)
    {
        int classA = TypeClass(a), classB = TypeClass(b);
        if (classA != classB)
        {
            return classA.CompareTo(classB);
        }
        switch (classA)
        {
            case 2:
                if (IsIntegral(a) && IsIntegral(b))
                {
                    return a.ToInt64().CompareTo(b.ToInt64());
                }
                if (a.IsDecimal128 || b.IsDecimal128)
                {
                    try
                    {
                        return a.ToDecimal().CompareTo(b.ToDecimal());
                    }
                    catch (OverflowException)
                    {
                    }
                }
                return a.ToDouble().CompareTo(b.ToDouble());
            case 3: return string.CompareOrdinal(a.ToString(), b.ToString());
            case 4: return CompareSequences(a.AsBsonDocument.Elements.ToList(), b.AsBsonDocument.Elements.ToList());
            case 5: return CompareSequences(a.AsBsonArray.Select(v => new BsonElement("", v)).ToList(), b.AsBsonArray.Select(v => new BsonElement("", v)).ToList());
            case 6:
                var x = a.AsBsonBinaryData.Bytes;
                var y = b.AsBsonBinaryData.Bytes;
                return x.Length != y.Length ? x.Length.CompareTo(y.Length) : x.AsSpan().SequenceCompareTo(y);
            case 7: return a.AsObjectId.CompareTo(b.AsObjectId);
            case 8: return a.AsBoolean.CompareTo(b.AsBoolean);
            case 9: return a.AsBsonDateTime.MillisecondsSinceEpoch.CompareTo(b.AsBsonDateTime.MillisecondsSinceEpoch);
            case 10: return a.AsBsonTimestamp.Value.CompareTo(b.AsBsonTimestamp.Value);
            case 0 or 1 or 100: return 0;
            default: return a.Equals(b) ? 0 : string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }

    private static bool IsIntegral(BsonValue v) => v.BsonType is BsonType.Int32 or BsonType.Int64;

    private static int CompareSequences(List<BsonElement> x, List<BsonElement> y)
    {
        for (int i = 0; i < Math.Min(x.Count, y.Count); i++)
        {
            int c = string.CompareOrdinal(x[i].Name, y[i].Name);
            if (c == 0)
            {
                c = Compare(x[i].Value, y[i].Value);
            }
            if (c != 0)
            {
                return c;
            }
        }
        return x.Count.CompareTo(y.Count);
    }

    public static List<BsonDocument> Sort(IEnumerable<BsonDocument> docs, BsonDocument sort)
    {
        if (sort == null || sort.ElementCount == 0)
        {
            return docs.ToList();
        }
        return docs.Order(Comparer<BsonDocument>.Create((x, y) =>
        {
            foreach (var key in sort)
            {
                int dir = key.Value.IsNumeric && key.Value.ToDouble() < 0 ? -1 : 1;
                int c = Compare(SortKey(x, key.Name, dir), SortKey(y, key.Name, dir));
                if (c != 0)
                {
                    return c * dir;
                }
            }
            return 0;
        })).ToList();
    }

    /// <summary>Arrays sort by their smallest element ascending and their largest descending, as in MongoDB.</summary>
    private static BsonValue SortKey(BsonDocument doc, string path, int dir)
    {
        var values = Resolve(doc, path).SelectMany(v => v is BsonArray a ? a : Enumerable.Repeat(v, 1)).ToList();
        return values.Count == 0 ? BsonNull.Value : values.Aggregate((m, v) => Compare(v, m) * dir < 0 ? v : m);
    }

    /// <summary>Simple field projection: inclusion or exclusion, _id included unless _id: 0, "$field" references.</summary>
    public static BsonDocument Project(BsonDocument doc, BsonDocument projection)
    {
        if (projection == null || projection.ElementCount == 0)
        {
            return doc;
        }
        static bool IsFalse(BsonValue v) => (v.IsNumeric || v.IsBoolean) && !v.ToBoolean();
        if (projection.All(e => IsFalse(e.Value)))
        {
            var copy = doc.DeepClone().AsBsonDocument;
            foreach (var e in projection)
            {
                RemovePath(copy, e.Name);
            }
            return copy;
        }
        var result = new BsonDocument();
        if (!projection.Contains("_id") && doc.Contains("_id"))
        {
            result["_id"] = doc["_id"];
        }
        foreach (var e in projection.Where(e => !IsFalse(e.Value)))
        {
            var value = e.Value.IsNumeric || e.Value.IsBoolean ? GetFirst(doc, e.Name) : Eval(doc, e.Value);
            if (value != null)
            {
                SetPath(result, e.Name, value);
            }
        }
        return result;
    }

    /// <summary>Aggregation expression: "$path", { $literal }, a document of expressions, or a constant. Null when missing.</summary>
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
        if (d.ElementCount == 1 && d.GetElement(0).Name == "$literal")
        {
            return d[0];
        }
        if (IsOperatorDoc(d))
        {
            throw new CommandError(168, "InvalidPipelineOperator", $"Unrecognized expression '{d.GetElement(0).Name}'");
        }
        var result = new BsonDocument();
        foreach (var e in d)
        {
            var v = Eval(doc, e.Value);
            if (v != null)
            {
                result[e.Name] = v;
            }
        }
        return result;
    }

    public static List<BsonDocument> Group(IEnumerable<BsonDocument> docs, BsonDocument spec)
    {
        var groups = new List<(BsonValue Key, List<BsonDocument> Docs)>();
        foreach (var doc in docs)
        {
            var key = Eval(doc, spec.GetValue("_id", BsonNull.Value)) ?? BsonNull.Value;
            int i = groups.FindIndex(g => Compare(g.Key, key) == 0);
            if (i < 0)
            {
                groups.Add((key, new List<BsonDocument>()));
                i = groups.Count - 1;
            }
            groups[i].Docs.Add(doc);
        }
        return groups.Select(g =>
        {
            var result = new BsonDocument("_id", g.Key);
            foreach (var acc in spec.Where(e => e.Name != "_id"))
            {
                var op = acc.Value.AsBsonDocument.GetElement(0);
                var all = g.Docs.Select(d => Eval(d, op.Value) ?? BsonNull.Value).ToList();
                var present = all.Where(v => !v.IsBsonNull).ToList();
                result[acc.Name] = op.Name switch
                {
                    "$sum" => present.Where(v => v.IsNumeric).Aggregate((BsonValue)0, Add),
                    "$count" => g.Docs.Count,
                    "$first" => all[0],
                    "$last" => all[^1],
                    "$min" => present.Count == 0 ? BsonNull.Value : present.Aggregate((m, v) => Compare(v, m) < 0 ? v : m),
                    "$max" => present.Count == 0 ? BsonNull.Value : present.Aggregate((m, v) => Compare(v, m) > 0 ? v : m),
                    "$push" => new BsonArray(present),
                    _ => throw new CommandError(15952, "Location15952", $"unknown group operator '{op.Name}'"),
                };
            }
            return result;
        }).ToList();
    }

    public static BsonValue Add(BsonValue a, BsonValue b)
    {
        if (!a.IsNumeric || !b.IsNumeric)
        {
            throw new CommandError(14, "TypeMismatch", "Cannot apply $inc to a value of non-numeric type");
        }
        if (a.IsDecimal128 || b.IsDecimal128)
        {
            return new BsonDecimal128(a.ToDecimal() + b.ToDecimal());
        }
        if (a.IsDouble || b.IsDouble)
        {
            return new BsonDouble(a.ToDouble() + b.ToDouble());
        }
        long sum = a.ToInt64() + b.ToInt64();
        return a.IsInt32 && b.IsInt32 && sum is >= int.MinValue and <= int.MaxValue ? new BsonInt32((int)sum) : new BsonInt64(sum);
    }

    public static bool IsOperatorUpdate(BsonDocument update) => IsOperatorDoc(update);

    /// <summary>Applies $set, $unset, $inc, $setOnInsert, $min, $max, $push, $addToSet, $pull, $currentDate in place.</summary>
    public static void ApplyUpdate(BsonDocument doc, BsonDocument update, bool inserting)
    {
        foreach (var op in update)
        {
            foreach (var field in op.Value.AsBsonDocument)
            {
                var parent = Parent(doc, field.Name, op.Name != "$unset", out string leaf);
                if (parent == null)
                {
                    continue;
                }
                parent.TryGetValue(leaf, out var current);
                var value = field.Value;
                switch (op.Name)
                {
                    case "$set": parent[leaf] = value; break;
                    case "$setOnInsert": if (inserting) parent[leaf] = value; break;
                    case "$unset": parent.Remove(leaf); break;
                    case "$inc": parent[leaf] = current == null ? value : Add(current, value); break;
                    case "$min": if (current == null || Compare(value, current) < 0) parent[leaf] = value; break;
                    case "$max": if (current == null || Compare(value, current) > 0) parent[leaf] = value; break;
                    case "$currentDate": parent[leaf] = new BsonDateTime(DateTime.UtcNow); break;
                    case "$push":
                    case "$addToSet":
                        var array = current as BsonArray ?? new BsonArray();
                        var items = value is BsonDocument each && each.Contains("$each") ? each["$each"].AsBsonArray : new BsonArray { value };
                        array.AddRange(items.Where(v => op.Name == "$push" || !array.Any(x => Compare(x, v) == 0)));
                        parent[leaf] = array;
                        break;
                    case "$pull":
                        if (current is BsonArray pulled)
                        {
                            parent[leaf] = new BsonArray(pulled.Where(v => !PullMatches(v, value)));
                        }
                        break;
                    default:
                        throw new CommandError(9, "FailedToParse", $"Unknown modifier: {op.Name}. Expected a valid update modifier or pipeline-style update specified as an array");
                }
            }
        }
    }

    private static bool PullMatches(BsonValue element, BsonValue condition)
    {
        if (IsOperatorDoc(condition))
        {
            return MatchesField(new List<BsonValue> { element }, condition);
        }
        return condition is BsonDocument q && element is BsonDocument d ? Matches(d, q) : Compare(element, condition) == 0;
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
            else if (!create || (v != null && !v.IsBsonNull))
            {
                return create ? throw new CommandError(28, "PathNotViable", $"Cannot create field '{leaf}' in element {{{part}: {v}}}") : null;
            }
            else
            {
                doc = (BsonDocument)(doc[part] = new BsonDocument());
            }
        }
        return doc;
    }

    public static void SetPath(BsonDocument doc, string path, BsonValue value) => Parent(doc, path, true, out string leaf)[leaf] = value;

    public static void RemovePath(BsonDocument doc, string path) => Parent(doc, path, false, out string leaf)?.Remove(leaf);

    /// <summary>The document an upsert starts from: the equality parts of its filter.</summary>
    public static BsonDocument SeedFromFilter(BsonDocument filter, BsonDocument seed = null)
    {
        seed ??= new BsonDocument();
        foreach (var e in filter)
        {
            if (e.Name == "$and")
            {
                foreach (var f in e.Value.AsBsonArray)
                {
                    SeedFromFilter(f.AsBsonDocument, seed);
                }
            }
            else if (!e.Name.StartsWith('$') && !e.Value.IsBsonRegularExpression)
            {
                if (!IsOperatorDoc(e.Value))
                {
                    SetPath(seed, e.Name, e.Value);
                }
                else if (e.Value.AsBsonDocument.TryGetValue("$eq", out var eq))
                {
                    SetPath(seed, e.Name, eq);
                }
                else if (e.Value.AsBsonDocument.TryGetValue("$in", out var set) && set.AsBsonArray.Count == 1)
                {
                    SetPath(seed, e.Name, set[0]);
                }
            }
        }
        return seed;
    }
}
