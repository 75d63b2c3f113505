/*
 * Lazily splits any sequence into consecutive lists of a given size, yielding each list as soon as
 * it fills and a shorter final list for any leftover items, e.g. 7 items with size 3 give 3, 3 and
 * 1.
 */
using IxnoTec.Core.Helpers;
using IxnoTec.Core.Models;
using IxnoTec.Core.Services;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using MongoDB.Driver;
using Serilog;
using System.Collections.Concurrent;
using System.Text.Json;


namespace IxnoTec.Core.Extensions
{
    public static class ListExtensions
    {
        public static IEnumerable<List<T>> Batch<T>(this IEnumerable<T> source, int size)
        {
            List<T> bucket = new List<T>(size);

            foreach (var item in source)
            {
                bucket.Add(item);

                if (bucket.Count == size)
                {
                    yield return bucket;
                    // A new list is needed because the yielded one now belongs to the caller and
                    // must not change.
                    bucket = new List<T>(size);
                }
            }

            if (bucket.Count > 0)
                yield return bucket;
        }
    }
}
