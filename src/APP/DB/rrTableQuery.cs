using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// What a list read asks of a table: its name, key and code columns, the filters and sort
    /// order the user chose, and how many records a page holds.
    /// </summary>
    public class rrTableQuery
    {
        /// <summary>
        /// A query on table name keyed by ID, with no code column.
        /// </summary>
        public rrTableQuery(string name)
            : this(name, "ID", null)
        {
        }

        /// <summary>
        /// A query on table name keyed by key, with no code column.
        /// </summary>
        public rrTableQuery(string name, string key)
            : this(name, key, null)
        {
        }

        /// <summary>
        /// A query on table name keyed by key, whose code column is code.
        /// </summary>
        public rrTableQuery(string name, string key, string code)
        {
            Name = name;
            Key = key;
            Code = code;
        }

        /// <summary>
        /// The table name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The key column; the list is sorted by it unless SortOrder says otherwise.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// The code column whose start a paged read's param matches; null when the table has
        /// none.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// The filter conditions the list queries apply.
        /// </summary>
        public rrFilterConditionSql[] SystFilters { get; set; }

        /// <summary>
        /// The most records a read gives, which is also the page size; 0 for no limit.
        /// </summary>
        public int MaxRecords { get; set; }

        /// <summary>
        /// Sort terms such as "A.Name DESC", in order; null sorts by Key.
        /// </summary>
        public string[] SortOrder { get; set; }

        /// <summary>
        /// Fails when the query was made for another table than name.
        /// </summary>
        public void TestName(string name)
        {
            if (!string.Equals(Name, name, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(string.Format("The query is for table '{0}', not for table '{1}'.", Name, name), "query");
        }
    }
}
