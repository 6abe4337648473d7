// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
namespace SqlServerStandIn
{
    /// <summary>The SQL Server data types the stand-in stores and describes to the client.</summary>
    internal enum SqlTypeKind
    {
        TinyInt, SmallInt, Int, BigInt, Bit, Float, Real, Money, SmallMoney, Decimal,
        DateTime, NVarChar, NChar, VarBinary, Binary, Timestamp, UniqueIdentifier
    }
}
