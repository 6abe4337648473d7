// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Reads the body of a client request: ALL_HEADERS, strings, and typed RPC parameter values.</summary>
    internal sealed class TdsRequestReader
    {
        private readonly byte[] data;
        private int pos;

        public TdsRequestReader(byte[] data, int position = 0)
        {
            this.data = data;
            pos = position;
        }

        public bool AtEnd => pos >= data.Length;
        public int Position => pos;
        public byte Peek() => data[pos];
        public byte Byte() => data[pos++];
        public ushort UShort() { ushort v = BitConverter.ToUInt16(data, pos); pos += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(data, pos); pos += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(data, pos); pos += 8; return v; }

        public byte[] Bytes(int n)
        {
            byte[] b = new byte[n];
            Array.Copy(data, pos, b, 0, n);
            pos += n;
            return b;
        }

        public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(2 * chars));
        public string BVarChar() => Unicode(Byte());

        /// <summary>Skips ALL_HEADERS (transaction descriptor etc.) that start SQL batch and RPC requests.</summary>
        public void SkipAllHeaders()
        {
            int total = BitConverter.ToInt32(data, pos);
            if (total >= 4 && total <= data.Length - pos) pos += total;
        }

        private static long Little(byte[] b)
        {
            long v = 0;
            for (int i = b.Length - 1; i >= 0; i--) v = (v << 8) | b[i];
            return v;
        }

        /// <summary>Reads TYPE_INFO and the value of one RPC parameter; gives the SQL Server type and a .NET value or null.</summary>
        public object TypedValue(out SqlType type)
        {
            byte token = Byte();
            switch (token)
            {
                case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:   // INT1, INT2, INT4, INT8, INTN
                {
                    int len = token == 0x30 ? 1 : token == 0x34 ? 2 : token == 0x38 ? 4 : token == 0x7F ? 8 : Byte();
                    type = new SqlType(len == 1 ? SqlTypeKind.TinyInt : len == 2 ? SqlTypeKind.SmallInt : len == 4 ? SqlTypeKind.Int : SqlTypeKind.BigInt);
                    int actual = token == 0x26 ? Byte() : len;
                    if (actual == 0) return null;
                    long v = Little(Bytes(actual));
                    return actual == 1 ? v : actual == 2 ? (short)v : actual == 4 ? (int)v : v;
                }
                case 0x32: case 0x68:                                     // BIT, BITN
                {
                    type = new SqlType(SqlTypeKind.Bit);
                    if (token == 0x68) Byte();
                    int actual = token == 0x68 ? Byte() : 1;
                    return actual == 0 ? null : (object)(Byte() != 0);
                }
                case 0x3B: case 0x3E: case 0x6D:                          // FLT4, FLT8, FLTN
                {
                    int len = token == 0x3B ? 4 : token == 0x3E ? 8 : Byte();
                    type = new SqlType(len == 4 ? SqlTypeKind.Real : SqlTypeKind.Float);
                    int actual = token == 0x6D ? Byte() : len;
                    if (actual == 0) return null;
                    return actual == 4 ? BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
                }
                case 0x3C: case 0x7A: case 0x6E:                          // MONEY, MONEY4, MONEYN
                {
                    int len = token == 0x3C ? 8 : token == 0x7A ? 4 : Byte();
                    type = new SqlType(len == 4 ? SqlTypeKind.SmallMoney : SqlTypeKind.Money);
                    int actual = token == 0x6E ? Byte() : len;
                    if (actual == 0) return null;
                    if (actual == 4) return Int() / 10000m;
                    long high = Int(), low = (uint)Int();
                    return ((high << 32) | low) / 10000m;
                }
                case 0x3D: case 0x3A: case 0x6F:                          // DATETIME, DATETIM4, DATETIMN
                {
                    int len = token == 0x3D ? 8 : token == 0x3A ? 4 : Byte();
                    type = SqlType.DateTime;
                    int actual = token == 0x6F ? Byte() : len;
                    if (actual == 0) return null;
                    // A DATETIM4 (smalldatetime) parameter is typed as datetime here, unlike SQL
                    // Server, which keeps it as smalldatetime.
                    if (actual == 4) return DateTimeText.BaseDate.AddDays(UShort()).AddMinutes(UShort());
                    int days = Int(), ticks = Int();
                    return new SqlDateTime(days, ticks).Value;
                }
                case 0x24:                                                // GUIDN
                {
                    Byte();
                    type = SqlType.Guid;
                    int actual = Byte();
                    return actual == 0 ? null : (object)new Guid(Bytes(16));
                }
                case 0x6A: case 0x6C:                                     // DECIMALN, NUMERICN
                {
                    Byte();
                    byte precision = Byte(), scale = Byte();
                    type = new SqlType(SqlTypeKind.Decimal, 0, precision, scale);
                    int actual = Byte();
                    if (actual == 0) return null;
                    bool positive = Byte() == 1;
                    byte[] mag = Bytes(actual - 1);
                    Array.Resize(ref mag, 16);
                    var parts = new int[4];
                    for (int i = 0; i < 4; i++) parts[i] = BitConverter.ToInt32(mag, 4 * i);
                    return new SqlDecimal(precision, scale, positive, parts).Value;
                }
                case 0x28: case 0x29: case 0x2A: case 0x2B:               // DATEN, TIMEN, DATETIME2N, DATETIMEOFFSETN
                {
                    int scale = token == 0x28 ? 0 : Byte();
                    int actual = Byte();
                    // A time parameter comes back as nvarchar(16) text, and date, datetime2 and
                    // datetimeoffset parameters as datetime, unlike SQL Server, which keeps each
                    // of these types.
                    type = token == 0x29 ? SqlType.NVarChar(16) : SqlType.DateTime;
                    if (actual == 0) return null;
                    int timeLen = token == 0x28 ? 0 : token == 0x29 ? actual : token == 0x2A ? actual - 3 : actual - 5;
                    long time = Little(Bytes(timeLen));
                    for (int i = scale; i < 7; i++) time *= 10;
                    if (token == 0x29) return new TimeSpan(time).ToString();
                    DateTime value = new DateTime(1, 1, 1).AddDays(Little(Bytes(3))).AddTicks(time);
                    // The result does not keep the datetimeoffset's offset, which SQL Server's
                    // datetimeoffset would keep.
                    if (token == 0x2B) value = value.AddMinutes((short)UShort()).ToLocalTime();
                    return value;
                }
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF: // (var)binary, (var)char, n(var)char
                {
                    int max = UShort();
                    bool text = token == 0xA7 || token == 0xAF || token == 0xE7 || token == 0xEF;
                    // The five collation bytes are skipped, and char and varchar parameters become
                    // nchar and nvarchar. Their bytes are always read as Latin-1 in Decode. SQL
                    // Server keeps these types and decodes them by the collation's code page.
                    if (text) Bytes(5);
                    int length = max == 0xFFFF ? SqlType.Max : (token == 0xE7 || token == 0xEF ? max / 2 : max);
                    type = text ? (token == 0xAF || token == 0xEF ? new SqlType(SqlTypeKind.NChar, length) : SqlType.NVarChar(length))
                                : (token == 0xAD ? new SqlType(SqlTypeKind.Binary, length) : SqlType.VarBinary(length));
                    byte[] bytes;
                    if (max == 0xFFFF) bytes = Plp();
                    else
                    {
                        int len = UShort();
                        bytes = len == 0xFFFF ? null : Bytes(len);
                    }
                    return Decode(bytes, token);
                }
                case 0x22: case 0x23: case 0x63:                          // IMAGE, TEXT, NTEXT
                {
                    Int();
                    if (token != 0x22) Bytes(5);
                    // text and ntext become nvarchar(max), and image becomes varbinary(max),
                    // rather than keeping their own types as SQL Server does.
                    type = token == 0x22 ? SqlType.VarBinary(SqlType.Max) : SqlType.NVarChar(SqlType.Max);
                    int len = Int();
                    return Decode(len < 0 ? null : Bytes(len), token);
                }
                default:
                    // Other parameter types, such as xml, sql_variant or table-valued parameters,
                    // are refused here, while SQL Server accepts them.
                    throw TsqlException.NotSupported("parameters of TDS type 0x" + token.ToString("X2"));
            }
        }

        private static object Decode(byte[] bytes, byte token)
        {
            if (bytes == null) return null;
            switch (token)
            {
                case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(bytes);
                case 0xA7: case 0xAF: case 0x23: return Encoding.Latin1.GetString(bytes);
                default: return bytes;
            }
        }

        /// <summary>A partially length-prefixed value: total length, then chunks until a zero-length one.</summary>
        private byte[] Plp()
        {
            long total = Long();
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int n = Int(); n != 0; n = Int()) ms.Write(Bytes(n), 0, n);
            return ms.ToArray();
        }
    }
}
