// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>Finds the child fragments of any ScriptDom node (by its public properties), in text order.</summary>
    internal static class FragmentWalker
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> Properties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        public static List<TSqlFragment> Children(TSqlFragment node)
        {
            PropertyInfo[] props = Properties.GetOrAdd(node.GetType(), t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.Name != nameof(TSqlFragment.ScriptTokenStream)
                    && (typeof(TSqlFragment).IsAssignableFrom(p.PropertyType)
                        || (typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string))))
                .ToArray());
            var seen = new HashSet<TSqlFragment>();
            foreach (PropertyInfo p in props)
            {
                object value = p.GetValue(node);
                if (value is TSqlFragment f) seen.Add(f);
                else if (value is IEnumerable list)
                    foreach (object item in list)
                        if (item is TSqlFragment g) seen.Add(g);
            }
            return seen.Where(c => c.FirstTokenIndex >= 0).OrderBy(c => c.FirstTokenIndex).ThenByDescending(c => c.LastTokenIndex).ToList();
        }

        /// <summary>All nodes under <paramref name="node"/>, not descending into nodes <paramref name="stop"/> accepts.</summary>
        public static IEnumerable<TSqlFragment> Descendants(TSqlFragment node, Func<TSqlFragment, bool> stop = null)
        {
            foreach (TSqlFragment child in Children(node))
            {
                yield return child;
                if (stop != null && stop(child)) continue;
                foreach (TSqlFragment d in Descendants(child, stop)) yield return d;
            }
        }
    }
}
