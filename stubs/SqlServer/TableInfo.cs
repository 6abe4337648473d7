// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>What the stand-in remembers of a table beyond SQLite's schema: SQL Server types, identity, rowversion.</summary>
    internal sealed class TableInfo
    {
        public string Name { get; set; }
        public List<ColumnInfo> Columns { get; } = new List<ColumnInfo>();
        public long IdentitySeed { get; set; } = 1;
        public List<string> PrimaryKey { get; } = new List<string>();

        public ColumnInfo Identity => Columns.FirstOrDefault(c => c.IsIdentity);
        public ColumnInfo RowVersion => Columns.FirstOrDefault(c => c.IsRowVersion);

        public ColumnInfo Find(string column) =>
            Columns.FirstOrDefault(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
    }
}
