// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// One database (Initial Catalog): an in-memory SQLite database, the SQL Server types of its tables, and its
    /// rowversion counter. Batches run one at a time under <see cref="Gate"/>.
    /// </summary>
    internal sealed class Catalog : IDisposable
    {
        private readonly Dictionary<string, TableInfo> tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
        private long rowVersion = 2000;

        public string Name { get; }
        public object Gate { get; } = new object();
        public SqliteConnection Connection { get; }

        /// <summary>A SQL Server error raised inside a SQLite function during the running statement.</summary>
        public TsqlException PendingError { get; set; }

        public Catalog(string name)
        {
            Name = name;
            Connection = new SqliteConnection("Data Source=:memory:");
            Connection.Open();
            // nvarchar comparison as under SQL Server's default collation: case-insensitive, trailing spaces ignored.
            CompareInfo compare = CultureInfo.InvariantCulture.CompareInfo;
            Connection.CreateCollation("TSQL", (a, b) => compare.Compare(a.TrimEnd(' '), b.TrimEnd(' '),
                CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth));
            TsqlFunctions.Register(Connection, this);
            using (SqliteCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "PRAGMA foreign_keys = ON";
                cmd.ExecuteNonQuery();
            }
        }

        public TableInfo FindTable(string name) => name != null && tables.TryGetValue(name, out TableInfo t) ? t : null;

        public void AddTable(TableInfo table) => tables[table.Name] = table;

        public void RemoveTable(string name) => tables.Remove(name);

        /// <summary>The next database-wide rowversion value, 8 bytes big-endian.</summary>
        public byte[] NextRowVersion()
        {
            byte[] b = new byte[8];
            BinaryPrimitives.WriteInt64BigEndian(b, ++rowVersion);
            return b;
        }

        public long CurrentRowVersion => rowVersion;

        /// <summary>IDENT_CURRENT: the last identity given out for the table, its seed before any, else null.</summary>
        public long? IdentCurrent(string table)
        {
            TableInfo t = FindTable(table);
            if (t?.Identity == null) return null;
            using (SqliteCommand cmd = Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT seq FROM sqlite_sequence WHERE name = $n COLLATE NOCASE";
                cmd.Parameters.AddWithValue("$n", t.Name);
                object seq = cmd.ExecuteScalar();
                return seq == null || seq is DBNull ? t.IdentitySeed : Convert.ToInt64(seq, CultureInfo.InvariantCulture);
            }
        }

        public void Dispose() => Connection.Dispose();
    }
}
