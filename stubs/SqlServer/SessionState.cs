// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
namespace SqlServerStandIn
{
    /// <summary>Per-connection settings that outlive a batch; cleared when a pooled connection is reset.</summary>
    internal sealed class SessionState
    {
        public int RowCount { get; set; }              // SET ROWCOUNT n (0 = no limit)
        public bool NoCount { get; set; }              // SET NOCOUNT ON
        public long? ScopeIdentity { get; set; }       // last identity this session inserted
        public long LastRowCount { get; set; }         // @@ROWCOUNT
        public string IdentityInsertTable { get; set; } // SET IDENTITY_INSERT t ON

        public void Reset()
        {
            RowCount = 0;
            NoCount = false;
            ScopeIdentity = null;
            LastRowCount = 0;
            IdentityInsertTable = null;
        }
    }
}
