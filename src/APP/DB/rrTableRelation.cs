namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Where a list column's value is looked up: a table, its key column, and the field shown.
    /// </summary>
    public class rrTableRelation
    {
        /// <summary>
        /// A relation to field of table, matched on key.
        /// </summary>
        public rrTableRelation(string table, string key, string field)
        {
            Table = table;
            Key = key;
            Field = field;
        }

        /// <summary>
        /// The related table or its alias.
        /// </summary>
        public string Table { get; }

        /// <summary>
        /// The column the relation matches on.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// The related column shown.
        /// </summary>
        public string Field { get; }
    }
}
