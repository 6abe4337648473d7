// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
namespace SqlServerStandIn
{
    /// <summary>A column of a result set as the client sees it: name and SQL Server type.</summary>
    internal sealed class ResultColumn
    {
        public string Name { get; }
        public SqlType Type { get; }

        public ResultColumn(string name, SqlType type)
        {
            Name = name;
            Type = type;
        }
    }
}
