// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
namespace SqlServerStandIn
{
    /// <summary>A T-SQL variable or RPC parameter: its SQL Server type and its value in SQLite form.</summary>
    internal sealed class Variable
    {
        public SqlType Type { get; }
        public object Value { get; set; }

        public Variable(SqlType type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
