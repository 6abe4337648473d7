using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The database setting: its kind and its connection string.
    /// </summary>
    public class DatabaseSettings
    {
        /// <summary>
        /// The kind of database, which some reads and writes depend on; SQL Server unless set.
        /// </summary>
        public DatabaseType DatabaseType { get; set; } = DatabaseType.SqlServer;

        /// <summary>
        /// The connection string a scope opens when it is given none.
        /// </summary>
        public string ConnectionString { get; set; }
    }
}
