// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;

namespace SqlServerStandIn
{
    /// <summary>An error as SQL Server reports it (number, class, message); it ends the batch.</summary>
    internal sealed class TsqlException : Exception
    {
        public int Number { get; }
        public byte Class { get; }

        public TsqlException(int number, string message, byte errorClass = 16) : base(message)
        {
            Number = number;
            Class = errorClass;
        }

        public static TsqlException NotSupported(string what) =>
            new TsqlException(50000, "The SQL Server stand-in does not support " + what + ".");
    }
}
