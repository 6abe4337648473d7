// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Conversions between SQLite values (long, double, string, byte[], DBNull), .NET values from the client,
    /// and SQL Server types, with SQL Server's conversion errors.
    /// </summary>
    internal static class SqlConvert
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// The value as the .NET type that stands for <paramref name="type"/> (long for integers, bool, double,
        /// decimal, DateTime, string, byte[], Guid), or null. <paramref name="assign"/> is true for a value
        /// stored into a column (too long text is an error) and false for CAST (too long text is cut).
        /// </summary>
        public static object ToClr(object value, SqlType type, bool assign = false)
        {
            if (value == null || value is DBNull) return null;
            // SQL Server turns '' into 0 for integers, bit, money and float, and into 1900-01-01 for datetime
            if (value is string empty && empty.Trim().Length == 0 && type.Kind != SqlTypeKind.Decimal && !type.IsText && !type.IsBinary
                && type.Kind != SqlTypeKind.UniqueIdentifier)
                value = 0L;
            switch (type.Kind)
            {
                case SqlTypeKind.TinyInt: return CheckRange(ToInteger(value, type), type, 0, byte.MaxValue);
                case SqlTypeKind.SmallInt: return CheckRange(ToInteger(value, type), type, short.MinValue, short.MaxValue);
                case SqlTypeKind.Int: return CheckRange(ToInteger(value, type), type, int.MinValue, int.MaxValue);
                case SqlTypeKind.BigInt: return ToInteger(value, type);
                case SqlTypeKind.Bit:
                    if (value is string bs)
                    {
                        bs = bs.Trim();
                        if (string.Equals(bs, "true", StringComparison.OrdinalIgnoreCase)) return true;
                        if (string.Equals(bs, "false", StringComparison.OrdinalIgnoreCase)) return false;
                    }
                    return ToDouble(value, type) != 0;
                case SqlTypeKind.Float: return ToDouble(value, type);
                case SqlTypeKind.Real: return (double)(float)ToDouble(value, type);
                case SqlTypeKind.Money: case SqlTypeKind.SmallMoney:
                    // The range of money and smallmoney is never checked here, but SQL Server
                    // raises an arithmetic overflow error for a value outside the type's range.
                    return Math.Round(ToDecimal(value, type), 4, MidpointRounding.AwayFromZero);
                case SqlTypeKind.Decimal:
                    // Only the scale is applied and the precision is never checked, but SQL Server
                    // raises error 8115 when there are more integer digits than precision minus
                    // scale allows.
                    return Math.Round(ToDecimal(value, type), Math.Min((int)type.Scale, 28), MidpointRounding.AwayFromZero);
                case SqlTypeKind.DateTime: return ToDateTime(value);
                case SqlTypeKind.NVarChar: case SqlTypeKind.NChar:
                    // An nchar value shorter than its length is not padded with spaces here, but
                    // SQL Server pads it.
                    return FitText(ToText(value), type, assign);
                case SqlTypeKind.UniqueIdentifier:
                    if (value is Guid g) return g;
                    if (value is byte[] gb && gb.Length == 16) return new Guid(gb);
                    if (value is string gs && Guid.TryParse(gs.Trim(), out Guid parsed)) return parsed;
                    throw new TsqlException(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                default:
                    return FitBinary(ToBytes(value), type, assign);
            }
        }

        /// <summary>The value in SQLite form for a column or variable of <paramref name="type"/>.</summary>
        public static object ToSqlite(object value, SqlType type, bool assign = true) => ToSqlite(ToClr(value, type, assign));

        /// <summary>A .NET value in SQLite form: integers, reals, canonical datetime text, upper-case GUID text, text, blobs.</summary>
        public static object ToSqlite(object value)
        {
            switch (value)
            {
                case null: case DBNull _: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case DateTime d: return DateTimeText.ToText(d);
                case Guid g: return g.ToString("D").ToUpperInvariant();
                case decimal m: return (double)m;
                case float f: return (double)f;
                case double _: case string _: case byte[] _: return value;
                case TimeSpan t: return t.ToString();
                case DateTimeOffset o: return DateTimeText.ToText(o.DateTime);
                default: return Convert.ToInt64(value, Inv);
            }
        }

        private static string Name(object value) => value is string ? "nvarchar" : value is byte[] ? "varbinary" : value is double ? "float" : "int";

        private static long ToInteger(object value, SqlType type)
        {
            switch (value)
            {
                case string s:
                    if (long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out long l)) return l;
                    throw new TsqlException(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type " + type + ".");
                case double d: return (long)Math.Truncate(d);
                case decimal m: return (long)Math.Truncate(m);
                case float f: return (long)Math.Truncate(f);
                case bool b: return b ? 1 : 0;
                case DateTime _: case byte[] _: case Guid _:
                    throw new TsqlException(529, "Explicit conversion from data type " + Name(value) + " to " + type + " is not allowed.");
                default: return Convert.ToInt64(value, Inv);
            }
        }

        private static long CheckRange(long v, SqlType type, long min, long max)
        {
            if (v < min || v > max)
                throw new TsqlException(8115, "Arithmetic overflow error converting expression to data type " + type + ".");
            return v;
        }

        private static double ToDouble(object value, SqlType type)
        {
            if (value is string s)
            {
                if (double.TryParse(s.Trim(), NumberStyles.Float, Inv, out double d)) return d;
                throw new TsqlException(8114, "Error converting data type nvarchar to " + type + ".");
            }
            if (value is DateTime || value is byte[] || value is Guid)
                throw new TsqlException(529, "Explicit conversion from data type " + Name(value) + " to " + type + " is not allowed.");
            return Convert.ToDouble(value, Inv);
        }

        private static decimal ToDecimal(object value, SqlType type)
        {
            try
            {
                if (value is string s)
                {
                    if (decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out decimal m)) return m;
                    throw new TsqlException(8114, "Error converting data type nvarchar to numeric.");
                }
                return value is double d ? (decimal)d : value is decimal dm ? dm : (decimal)ToDouble(value, type);
            }
            catch (OverflowException)
            {
                throw new TsqlException(8115, "Arithmetic overflow error converting expression to data type " + type + ".");
            }
        }

        public static DateTime ToDateTime(object value)
        {
            switch (value)
            {
                case DateTime d: return DateTimeText.Round(d);
                case DateTimeOffset o: return DateTimeText.Round(o.DateTime);
                case string s:
                    if (DateTimeText.TryParse(s, out DateTime parsed)) return parsed;
                    throw new TsqlException(241, "Conversion failed when converting date and/or time from character string.");
                case long _: case double _: case int _: case decimal _:
                    return DateTimeText.FromDays(Convert.ToDouble(value, Inv));
                default:
                    throw new TsqlException(529, "Explicit conversion from data type " + Name(value) + " to datetime is not allowed.");
            }
        }

        public static string ToText(object value)
        {
            switch (value)
            {
                case string s: return s;
                // The round-trip format keeps up to 17 significant digits, but SQL Server's
                // default float-to-text conversion keeps at most 6, so 1.0/3 becomes 0.333333
                // there.
                case double d: return d.ToString("R", Inv);
                case byte[] b: return Encoding.Unicode.GetString(b);
                case DateTime t: return DateTimeText.ToText(t);
                case Guid g: return g.ToString("D").ToUpperInvariant();
                case bool b: return b ? "1" : "0";
                default: return Convert.ToString(value, Inv);
            }
        }

        private static string FitText(string s, SqlType type, bool assign)
        {
            if (type.IsMax || s.Length <= type.Length) return s;
            if (assign && s.Substring(type.Length).Trim().Length > 0)
                throw new TsqlException(8152, "String or binary data would be truncated.");
            return s.Substring(0, type.Length);
        }

        private static byte[] ToBytes(object value)
        {
            switch (value)
            {
                case byte[] b: return b;
                case string s: return Encoding.Unicode.GetBytes(s);
                case Guid g: return g.ToByteArray();
                case long l:
                    // Every integer becomes 8 bytes here, but SQL Server gives an int 4 bytes, so
                    // CAST(1 AS varbinary) is 0x00000001 there.
                    byte[] r = new byte[8];
                    BinaryPrimitives.WriteInt64BigEndian(r, l);
                    return r;
                default: throw new TsqlException(529, "Explicit conversion from data type " + Name(value) + " to varbinary is not allowed.");
            }
        }

        private static byte[] FitBinary(byte[] b, SqlType type, bool assign)
        {
            if (type.IsMax || b.Length <= type.Length) return b;
            if (assign) throw new TsqlException(8152, "String or binary data would be truncated.");
            byte[] cut = new byte[type.Length];
            Array.Copy(b, cut, cut.Length);
            return cut;
        }
    }
}
