using System.Collections.Generic;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A table as a list grid shows it: its name, caption, key and code columns, and its columns
    /// in order.
    /// </summary>
    public class rrTable
    {
        /// <summary>
        /// An empty table description.
        /// </summary>
        public rrTable(string name, string caption, string key, string code)
        {
            Name = name;
            Caption = caption;
            Key = key;
            Code = code;
            Columns = new List<rrTableColumn>();
        }

        /// <summary>
        /// The table name in the database.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The table's title.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// The key column.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// The column that identifies a record to the user.
        /// </summary>
        public string Code { get; }

        /// <summary>
        /// The columns, in the order added.
        /// </summary>
        public List<rrTableColumn> Columns { get; }

        /// <summary>
        /// Adds column at the end and gives it back, so relations can follow.
        /// </summary>
        public rrTableColumn AddColumn(rrTableColumn column)
        {
            Columns.Add(column);
            return column;
        }
    }
}
