// Stand-in for DevExtreme.AspNet.Data (not available here): applies the client's filter, sort,
// skip/take, count and total summary to an in-memory sequence and returns { data, totalCount, summary }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Data
{
    /// <summary>
    /// LoadResult here has no groupCount, which DevExtreme.AspNet.Data fills when the client sends
    /// requireGroupCount.
    /// </summary>
    public class LoadResult
    {
        public IEnumerable data { get; set; }
        public int totalCount { get; set; } = -1;
        public object[] summary { get; set; }
    }

    public static class DataSourceLoader
    {
        public static LoadResult Load(IEnumerable source, DataSourceLoadOptions options)
        {
            var items = source.Cast<object>();
            if (options.Filter != null && options.Filter.Count > 0)
            {
                var predicate = CompileFilter(options.Filter);
                items = items.Where(predicate);
            }
            var filtered = items.ToList();
            var result = new LoadResult();
            if (options.RequireTotalCount || options.IsCountQuery)
            {
                result.totalCount = filtered.Count;
            }
            if (options.IsCountQuery)
            {
                return result;
            }
            if (options.TotalSummary != null)
            {
                result.summary = options.TotalSummary.Select(s => Summary(filtered, (string)s["selector"], (string)s["summaryType"])).ToArray();
            }

            IEnumerable<object> page = filtered;
            if (options.Sort != null && options.Sort.Count > 0)
            {
                IOrderedEnumerable<object> sorted = null;
                foreach (var s in options.Sort)
                {
                    var selector = (string)s["selector"];
                    var desc = s["desc"] != null && (bool)s["desc"];
                    Func<object, object> key = o => GetValue(o, selector);
                    var comparer = Comparer<object>.Create(CompareValues);
                    sorted = sorted == null
                        ? (desc ? filtered.OrderByDescending(key, comparer) : filtered.OrderBy(key, comparer))
                        : (desc ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
                }
                page = sorted;
            }
            if (options.Group != null && options.Group.Count > 0)
            {
                // Grouped data is a list of { key, items }, ordered by key; skip and take count groups.
                var selector = (string)options.Group[0]["selector"];
                // Only the first group level is applied here, and the groups carry no summaries;
                // DevExtreme.AspNet.Data nests one level of groups for each entry of the group
                // option.
                var desc = options.Group[0]["desc"] != null && (bool)options.Group[0]["desc"];
                var groups = page.GroupBy(o => GetValue(o, selector)).Select(g => (object)new { key = g.Key, items = g.ToList(), count = g.Count() });
                Func<object, object> groupKey = g => GetValue(g, "key");
                var comparer = Comparer<object>.Create(CompareValues);
                page = desc ? groups.OrderByDescending(groupKey, comparer) : groups.OrderBy(groupKey, comparer);
            }
            if (options.Skip > 0)
            {
                page = page.Skip(options.Skip);
            }
            if (options.Take > 0)
            {
                page = page.Take(options.Take);
            }
            result.data = page.ToList();
            return result;
        }

        // The views ask for count summaries only.
        private static object Summary(List<object> items, string selector, string summaryType)
        {
            // Only count is computed in this stub; sum, min, max and avg give null, unlike
            // DevExtreme.AspNet.Data, which computes each of them.
            return string.Equals(summaryType, "count", StringComparison.OrdinalIgnoreCase) ? items.Count : (object)null;
        }

        // Filter arrays: [selector, op, value], [selector, value] (op "="), ["!", expr], [expr, "and"|"or", expr, ...]
        private static Func<object, bool> CompileFilter(JToken filter)
        {
            var a = (JArray)filter;
            if (a[0].Type == JTokenType.String && (string)a[0] == "!")
            {
                var inner = CompileFilter(a[1]);
                return o => !inner(o);
            }
            if (a[0] is JArray)
            {
                var parts = new List<Func<object, bool>>();
                var or = false;
                foreach (var t in a)
                {
                    if (t is JArray)
                    {
                        parts.Add(CompileFilter(t));
                    }
                    else
                    {
                        or = string.Equals((string)t, "or", StringComparison.OrdinalIgnoreCase);
                    }
                }
                return or ? o => parts.Any(p => p(o)) : o => parts.All(p => p(o));
            }
            var selector = (string)a[0];
            var op = a.Count > 2 ? ((string)a[1]).ToLowerInvariant() : "=";
            var value = ((JValue)(a.Count > 2 ? a[2] : a[1])).Value;
            return o => Matches(GetValue(o, selector), op, value);
        }

        private static bool Matches(object v, string op, object value)
        {
            switch (op)
            {
                case "contains":
                case "notcontains":
                case "startswith":
                case "endswith":
                    var s = v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
                    var t = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
                    if (s == null)
                    {
                        return op == "notcontains";
                    }
                    if (op == "startswith")
                    {
                        return s.StartsWith(t, StringComparison.OrdinalIgnoreCase);
                    }
                    if (op == "endswith")
                    {
                        return s.EndsWith(t, StringComparison.OrdinalIgnoreCase);
                    }
                    return (s.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0) == (op == "contains");
                case "=":
                    return v == null || value == null ? v == value : CompareValues(v, value) == 0;
                case "<>":
                    return v == null || value == null ? v != value : CompareValues(v, value) != 0;
            }
            if (v == null || value == null)
            {
                return false;
            }
            var c = CompareValues(v, value);
            switch (op)
            {
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                case ">=": return c >= 0;
            }
            throw new ArgumentException("Unknown filter operation: " + op);
        }

        // Nulls first; strings case-insensitive; other values compared after converting the right one to the left one's type.
        private static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if (a is string)
            {
                return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }
            return ((IComparable)a).CompareTo(Convert.ChangeType(b, a.GetType(), CultureInfo.InvariantCulture));
        }

        // Property path "A.B" on a plain object or on a dynamic object (ExpandoObject).
        private static object GetValue(object o, string selector)
        {
            foreach (var part in selector.Split('.'))
            {
                if (o is IDictionary<string, object> d)
                {
                    o = d.TryGetValue(part, out var x) ? x : null;
                }
                else
                {
                    o = o?.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(o);
                }
            }
            return o;
        }
    }
}
