// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
namespace SqlServerStandIn
{
    /// <summary>A table column as its CREATE TABLE declared it.</summary>
    internal sealed class ColumnInfo
    {
        public string Name { get; set; }
        public SqlType Type { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsRowVersion => Type.Kind == SqlTypeKind.Timestamp;
    }
}
