// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>Builds one TDS response (a token stream) and sends it as packets of the session's packet size.</summary>
    internal sealed class TdsResponse
    {
        public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

        private readonly MemoryStream buffer = new MemoryStream();
        private readonly BinaryWriter w;

        public TdsResponse()
        {
            w = new BinaryWriter(buffer, Encoding.Unicode);
        }

        public void Byte(byte b) => w.Write(b);
        public void Bytes(byte[] b) => w.Write(b);

        private void BVarChar(string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        private void USVarChar(string s)
        {
            w.Write((ushort)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
            w.Write(type);
            BVarChar(newValue);
            BVarChar(oldValue);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write((byte)newValue.Length);
            w.Write(newValue);
            w.Write((byte)oldValue.Length);
            w.Write(oldValue);
        }

        public void EnvChangeCollation() => EnvChange(7, Collation, Array.Empty<byte>());

        public void LoginAck(string programName)
        {
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + 2 * programName.Length + 4));
            w.Write((byte)1);                               // SQL_TSQL
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });  // TDS 7.4
            BVarChar(programName);
            // Every login is acknowledged with this fixed version, where SQL Server reports its
            // own build.
            w.Write(new byte[] { 16, 0, 0x0F, 0xA0 });       // version 16.0.4000
        }

        public void Message(bool error, int number, byte errorClass, string message, string server, int line)
        {
            w.Write(error ? (byte)0xAA : (byte)0xAB);
            w.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4));
            w.Write(number);
            // The state byte is always 1 here, while SQL Server sends a state that varies with the
            // error.
            w.Write((byte)1);          // state
            w.Write(errorClass);
            USVarChar(message);
            BVarChar(server);
            // The procedure name is always empty here, where SQL Server names the procedure an
            // error was raised in.
            BVarChar("");              // procedure name
            w.Write(line);
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        public void ReturnStatus(int value)
        {
            w.Write((byte)0x79);
            w.Write(value);
        }

        public void ColMetadata(IList<ResultColumn> columns)
        {
            w.Write((byte)0x81);
            w.Write((ushort)columns.Count);
            foreach (ResultColumn c in columns)
            {
                w.Write(c.Type.Kind == SqlTypeKind.Timestamp ? 0x50 : 0);   // user type 80 = timestamp
                // Every column but a timestamp is reported as nullable, whatever its table
                // declares, where SQL Server sends each column's real nullability.
                w.Write((ushort)(c.Type.Kind == SqlTypeKind.Timestamp ? 0x0000 : 0x0001)); // nullable
                TypeInfo(c.Type);
                BVarChar(c.Name);
            }
        }

        private static int DecimalSize(byte precision) => precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;

        private void TypeInfo(SqlType t)
        {
            switch (t.Kind)
            {
                case SqlTypeKind.TinyInt: w.Write(new byte[] { 0x26, 1 }); break;
                case SqlTypeKind.SmallInt: w.Write(new byte[] { 0x26, 2 }); break;
                case SqlTypeKind.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case SqlTypeKind.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                case SqlTypeKind.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case SqlTypeKind.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                case SqlTypeKind.Real: w.Write(new byte[] { 0x6D, 4 }); break;
                case SqlTypeKind.Money: w.Write(new byte[] { 0x6E, 8 }); break;
                case SqlTypeKind.SmallMoney: w.Write(new byte[] { 0x6E, 4 }); break;
                case SqlTypeKind.Decimal: w.Write(new byte[] { 0x6A, (byte)DecimalSize(t.Precision), t.Precision, t.Scale }); break;
                case SqlTypeKind.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                case SqlTypeKind.UniqueIdentifier: w.Write(new byte[] { 0x24, 16 }); break;
                case SqlTypeKind.NVarChar: case SqlTypeKind.NChar:
                    w.Write(t.Kind == SqlTypeKind.NChar ? (byte)0xEF : (byte)0xE7);
                    w.Write((ushort)(t.IsMax ? 0xFFFF : 2 * t.Length));
                    w.Write(Collation);
                    break;
                default:
                    w.Write(t.Kind == SqlTypeKind.VarBinary ? (byte)0xA5 : (byte)0xAD);
                    w.Write((ushort)(t.IsMax ? 0xFFFF : t.Length));
                    break;
            }
        }

        /// <summary>A ROW token; values are the .NET forms SqlConvert.ToClr gives for each column's type.</summary>
        public void Row(IList<ResultColumn> columns, object[] values)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i].Type, values[i]);
        }

        private void Value(SqlType t, object v)
        {
            bool variable = t.IsText || t.IsBinary;
            if (v == null)
            {
                if (!variable) w.Write((byte)0);
                else if (t.IsMax) w.Write(ulong.MaxValue);
                else w.Write((ushort)0xFFFF);
                return;
            }
            switch (t.Kind)
            {
                case SqlTypeKind.TinyInt: w.Write((byte)1); w.Write((byte)(long)v); break;
                case SqlTypeKind.SmallInt: w.Write((byte)2); w.Write((short)(long)v); break;
                case SqlTypeKind.Int: w.Write((byte)4); w.Write((int)(long)v); break;
                case SqlTypeKind.BigInt: w.Write((byte)8); w.Write((long)v); break;
                case SqlTypeKind.Bit: w.Write((byte)1); w.Write((bool)v ? (byte)1 : (byte)0); break;
                case SqlTypeKind.Float: w.Write((byte)8); w.Write((double)v); break;
                case SqlTypeKind.Real: w.Write((byte)4); w.Write((float)(double)v); break;
                case SqlTypeKind.Money:
                    long money = (long)decimal.Round((decimal)v * 10000m);
                    w.Write((byte)8);
                    w.Write((int)(money >> 32));
                    w.Write((int)money);
                    break;
                case SqlTypeKind.SmallMoney: w.Write((byte)4); w.Write((int)decimal.Round((decimal)v * 10000m)); break;
                case SqlTypeKind.Decimal:
                    SqlDecimal d;
                    try { d = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)v), t.Precision, t.Scale); }
                    catch (Exception e) when (e is OverflowException || e is SqlTruncateException)
                    {
                        throw new TsqlException(8115, "Arithmetic overflow error converting expression to data type " + t + ".");
                    }
                    int size = DecimalSize(t.Precision);
                    w.Write((byte)size);
                    w.Write(d.IsPositive ? (byte)1 : (byte)0);
                    for (int i = 0; i < (size - 1) / 4; i++) w.Write(d.Data[i]);
                    break;
                case SqlTypeKind.DateTime:
                    var dt = new SqlDateTime((DateTime)v);
                    w.Write((byte)8);
                    w.Write(dt.DayTicks);
                    w.Write(dt.TimeTicks);
                    break;
                case SqlTypeKind.UniqueIdentifier: w.Write((byte)16); w.Write(((Guid)v).ToByteArray()); break;
                default:
                    string s = v as string;
                    if (s != null && t.Kind == SqlTypeKind.NChar) s = s.PadRight(t.Length);
                    byte[] b = s != null ? Encoding.Unicode.GetBytes(s) : (byte[])v;
                    if (t.Kind == SqlTypeKind.Binary && b.Length < t.Length) Array.Resize(ref b, t.Length);
                    if (!t.IsMax)
                    {
                        w.Write((ushort)b.Length);
                        w.Write(b);
                    }
                    else
                    {
                        w.Write((ulong)b.Length);   // PLP: total length, one chunk, terminator
                        if (b.Length > 0)
                        {
                            w.Write(b.Length);
                            w.Write(b);
                        }
                        w.Write(0);
                    }
                    break;
            }
        }

        /// <summary>Sends the tokens as tabular-result packets (type 4), the last one marked end-of-message.</summary>
        public void Send(Stream stream, int packetSize, int spid)
        {
            const byte TabularResult = 0x04;
            w.Flush();
            byte[] data = buffer.GetBuffer();
            int length = (int)buffer.Length, max = packetSize - 8, offset = 0, id = 1;
            var output = new MemoryStream(length + 8 * (length / max + 1));
            do
            {
                int n = Math.Min(max, length - offset);
                bool last = offset + n >= length;
                output.Write(new byte[] { TabularResult, last ? (byte)1 : (byte)0, (byte)((n + 8) >> 8), (byte)(n + 8),
                    (byte)(spid >> 8), (byte)spid, (byte)id++, 0 }, 0, 8);
                output.Write(data, offset, n);
                offset += n;
            } while (offset < length);
            output.WriteTo(stream);
            stream.Flush();
        }
    }
}
