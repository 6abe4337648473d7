// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SqlServerStandIn
{
    /// <summary>
    /// A SQL Server data type. Table columns are declared to SQLite as "AFFINITY name", e.g. "TEXT nvarchar_50",
    /// "REAL money", so that SQLite's declared type of a result column gives the SQL Server type back.
    /// </summary>
    internal sealed class SqlType
    {
        public const int Max = -1;

        public SqlTypeKind Kind { get; }
        public int Length { get; }      // characters (nvarchar/nchar) or bytes (binary); Max for (max)
        public byte Precision { get; }
        public byte Scale { get; }

        public SqlType(SqlTypeKind kind, int length = 0, byte precision = 0, byte scale = 0)
        {
            Kind = kind;
            Length = length;
            Precision = precision;
            Scale = scale;
        }

        public static readonly SqlType Int = new SqlType(SqlTypeKind.Int);
        public static readonly SqlType BigInt = new SqlType(SqlTypeKind.BigInt);
        public static readonly SqlType Float = new SqlType(SqlTypeKind.Float);
        public static readonly SqlType DateTime = new SqlType(SqlTypeKind.DateTime);
        public static readonly SqlType Guid = new SqlType(SqlTypeKind.UniqueIdentifier);
        public static readonly SqlType Identity = new SqlType(SqlTypeKind.Decimal, 0, 38, 0);
        public static SqlType NVarChar(int length) => new SqlType(SqlTypeKind.NVarChar, length);
        public static SqlType VarBinary(int length) => new SqlType(SqlTypeKind.VarBinary, length);

        public bool IsMax => Length == Max;
        public bool IsText => Kind == SqlTypeKind.NVarChar || Kind == SqlTypeKind.NChar;
        public bool IsBinary => Kind == SqlTypeKind.VarBinary || Kind == SqlTypeKind.Binary || Kind == SqlTypeKind.Timestamp;

        /// <summary>Type from a T-SQL type name and its arguments ("50", "max", "18", "4").</summary>
        public static SqlType FromName(string name, IList<string> args, int defaultLength = 1)
        {
            int Arg(int i, int dflt) => args != null && args.Count > i
                ? (string.Equals(args[i], "max", StringComparison.OrdinalIgnoreCase) ? Max : int.Parse(args[i], CultureInfo.InvariantCulture))
                : dflt;
            switch (name.ToLowerInvariant())
            {
                case "tinyint": return new SqlType(SqlTypeKind.TinyInt);
                case "smallint": return new SqlType(SqlTypeKind.SmallInt);
                case "int": case "integer": return Int;
                case "bigint": return BigInt;
                case "bit": return new SqlType(SqlTypeKind.Bit);
                case "float": return Arg(0, 53) <= 24 ? new SqlType(SqlTypeKind.Real) : Float;
                case "real": return new SqlType(SqlTypeKind.Real);
                case "money": return new SqlType(SqlTypeKind.Money);
                case "smallmoney": return new SqlType(SqlTypeKind.SmallMoney);
                case "decimal": case "numeric": case "dec":
                    return new SqlType(SqlTypeKind.Decimal, 0, (byte)Arg(0, 18), (byte)Arg(1, 0));
                // All five date and time types become one datetime here, unlike SQL Server, which
                // keeps date, smalldatetime, datetime2 and datetimeoffset as types of their own,
                // each with its own range and precision.
                case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset":
                    return DateTime;
                // In this stub a time value is held as nvarchar(16) text, while SQL Server has a
                // time type of its own.
                case "time": return NVarChar(16);
                // varchar is stored as nvarchar here. SQL Server keeps varchar as a non-Unicode
                // type whose code page comes from its collation.
                case "nvarchar": case "varchar": return NVarChar(Arg(0, defaultLength));
                // Likewise char becomes nchar here, unlike SQL Server.
                case "nchar": case "char": return new SqlType(SqlTypeKind.NChar, Arg(0, defaultLength));
                // text, ntext and xml all become nvarchar(max) here, whereas SQL Server keeps them
                // as distinct types.
                case "ntext": case "text": case "xml": return NVarChar(Max);
                case "sysname": return NVarChar(128);
                case "varbinary": return VarBinary(Arg(0, defaultLength));
                case "binary": return new SqlType(SqlTypeKind.Binary, Arg(0, defaultLength));
                case "image": return VarBinary(Max);
                case "timestamp": case "rowversion": return new SqlType(SqlTypeKind.Timestamp, 8);
                case "uniqueidentifier": return Guid;
                default: throw new TsqlException(2715, "Column, parameter, or variable: Cannot find data type " + name + ".");
            }
        }

        /// <summary>The SQLite declared type: affinity word, then this type's name ("TEXT nvarchar_50").</summary>
        public string Declaration
        {
            get
            {
                string affinity;
                switch (Kind)
                {
                    case SqlTypeKind.TinyInt: case SqlTypeKind.SmallInt: case SqlTypeKind.Int:
                    case SqlTypeKind.BigInt: case SqlTypeKind.Bit:
                        affinity = "INT"; break;
                    case SqlTypeKind.Float: case SqlTypeKind.Real: case SqlTypeKind.Money:
                    case SqlTypeKind.SmallMoney: case SqlTypeKind.Decimal:
                        affinity = "REAL"; break;
                    case SqlTypeKind.VarBinary: case SqlTypeKind.Binary: case SqlTypeKind.Timestamp:
                        affinity = "BLOB"; break;
                    default: affinity = "TEXT"; break;
                }
                string name = Kind.ToString().ToLowerInvariant();
                if (Kind == SqlTypeKind.Decimal) name += "_" + Precision + "_" + Scale;
                else if (IsText || Kind == SqlTypeKind.VarBinary || Kind == SqlTypeKind.Binary)
                    name += "_" + (IsMax ? "max" : Length.ToString(CultureInfo.InvariantCulture));
                return affinity + " " + name;
            }
        }

        /// <summary>The type a SQLite declared type names, or null when it is not one of ours (a computed column).</summary>
        public static SqlType FromDeclaration(string declared)
        {
            if (string.IsNullOrEmpty(declared)) return null;
            string[] words = declared.Split(' ');
            if (words.Length != 2) return null;
            string[] parts = words[1].Split('_');
            if (!Enum.TryParse(parts[0], true, out SqlTypeKind kind)) return null;
            if (kind == SqlTypeKind.Timestamp) return new SqlType(kind, 8);
            if (kind == SqlTypeKind.Decimal)
                return new SqlType(kind, 0, byte.Parse(parts[1], CultureInfo.InvariantCulture), byte.Parse(parts[2], CultureInfo.InvariantCulture));
            if (parts.Length > 1)
                return new SqlType(kind, parts[1] == "max" ? Max : int.Parse(parts[1], CultureInfo.InvariantCulture));
            return new SqlType(kind);
        }

        /// <summary>SQL Server's spelling, for messages.</summary>
        public override string ToString()
        {
            string name = Kind.ToString().ToLowerInvariant();
            if (Kind == SqlTypeKind.Decimal) return name + "(" + Precision + "," + Scale + ")";
            if (IsText || Kind == SqlTypeKind.VarBinary || Kind == SqlTypeKind.Binary)
                return name + "(" + (IsMax ? "max" : Length.ToString(CultureInfo.InvariantCulture)) + ")";
            return name;
        }
    }
}
