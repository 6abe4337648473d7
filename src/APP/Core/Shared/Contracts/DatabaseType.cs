namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// The kinds of database the application runs on.
    /// </summary>
    public enum DatabaseType
    {
        SqlServer,

        /// <summary>
        /// SQL Server whose customers carry a SyncGuid for synchronisation.
        /// </summary>
        SQLServerSynch,

        AzureSql,
        MySql,
        PostgreSql
    }
}
