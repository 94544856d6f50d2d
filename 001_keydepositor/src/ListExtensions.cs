/*
 * Adds a ChunkBy extension that splits a list into consecutive sublists of at most chunkSize items
 * and keeps the original order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace keydepositor
{
    public static class ListExtensions
    {
        public static List<List<T>> ChunkBy<T>(this List<T> source, int chunkSize)
        {
            // The index divided by chunkSize picks each item's group, so with chunkSize 3 indices
            // 0–2 form one chunk and 3–4 another, giving sizes [3,2] for five items; an empty
            // source gives an empty list.
            return source
                .Select((x, i) => new { Index = i, Value = x })
                .GroupBy(x => x.Index / chunkSize)
                .Select(x => x.Select(v => v.Value).ToList())
                .ToList();
        }
    }
}
