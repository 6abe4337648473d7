using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Reads the columns of a result by name. A NULL, or a column that the result does not hold,
    /// reads as the type's default (an empty string for text); the GetNull getters give null
    /// instead. A value is converted to the type asked for, so a smallint column reads with
    /// GetInt32.
    /// </summary>
    public class SmartDataReader : IDataReader, IDisposable
    {
        private readonly IDataReader reader;
        private readonly string tableName;
        private Dictionary<string, int> ordinals;

        /// <summary>
        /// Reads reader.
        /// </summary>
        public SmartDataReader(IDataReader reader)
            : this(reader, null)
        {
        }

        /// <summary>
        /// Reads reader, whose rows come from tableName; a concurrency failure names that table.
        /// </summary>
        public SmartDataReader(IDataReader reader, string tableName)
        {
            this.reader = reader;
            this.tableName = tableName;
        }

        #region Named getters

        public int GetInt32(string name)
        {
            return Get<int>(name);
        }

        public short GetInt16(string name)
        {
            return Get<short>(name);
        }

        public byte GetByte(string name)
        {
            return Get<byte>(name);
        }

        public decimal GetDecimal(string name)
        {
            return Get<decimal>(name);
        }

        public double GetDouble(string name)
        {
            return Get<double>(name);
        }

        public float GetSingle(string name)
        {
            return Get<float>(name);
        }

        public bool GetBoolean(string name)
        {
            return Get<bool>(name);
        }

        public DateTime GetDateTime(string name)
        {
            return Get<DateTime>(name);
        }

        /// <summary>
        /// The column as text; NULL reads as an empty string.
        /// </summary>
        public string GetString(string name)
        {
            return GetNullString(name) ?? string.Empty;
        }

        /// <summary>
        /// The column as text; NULL reads as null.
        /// </summary>
        public string GetNullString(string name)
        {
            object value = Value(name);
            return value == null ? null : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public DateTime? GetNullDateTime(string name)
        {
            return Value(name) == null ? (DateTime?)null : Get<DateTime>(name);
        }

        public int? GetNullInt32(string name)
        {
            return Value(name) == null ? (int?)null : Get<int>(name);
        }

        /// <summary>
        /// A binary column; NULL reads as null.
        /// </summary>
        public byte[] GetBytes(string name)
        {
            return (byte[])Value(name);
        }

        /// <summary>
        /// A rowversion column; NULL reads as null.
        /// </summary>
        public byte[] GetTimeStamp(string name)
        {
            return (byte[])Value(name);
        }

        /// <summary>
        /// The code of a related record, read from its joined column. A record with no relation
        /// (id 0) has an empty code.
        /// </summary>
        public string GetLookup(string name, int id)
        {
            return id == 0 ? string.Empty : GetString(name);
        }

        /// <summary>
        /// The column as the enum member of that number, or default(T) when the number names none.
        /// </summary>
        public T GetEnum<T>(string name) where T : struct, Enum
        {
            return GetEnum(name, default(T));
        }

        /// <summary>
        /// The column as the enum member of that number, or defaultValue when the column is NULL
        /// or the number names no member.
        /// </summary>
        public T GetEnum<T>(string name, T defaultValue) where T : struct, Enum
        {
            object value = Value(name);
            if (value == null)
                return defaultValue;
            object number;
            try
            {
                number = Convert.ChangeType(value, Enum.GetUnderlyingType(typeof(T)), CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
            return Enum.IsDefined(typeof(T), number) ? (T)Enum.ToObject(typeof(T), number) : defaultValue;
        }

        #endregion

        #region Result checks

        /// <summary>
        /// True when the result holds a column of that name.
        /// </summary>
        public bool TestColumn(string name)
        {
            return Ordinals.ContainsKey(name);
        }

        /// <summary>
        /// Checks a write that must touch its row and give it back.
        /// </summary>
        public void TestConcurrency()
        {
            TestConcurrency(true);
        }

        /// <summary>
        /// Fails when the write touched no row or, when expectRecord, when no row came back;
        /// otherwise leaves the reader on that row.
        /// </summary>
        public void TestConcurrency(bool expectRecord)
        {
            if (reader.RecordsAffected == 0 || (expectRecord && !reader.Read()))
                throw new DBConcurrencyException(string.Format(CultureInfo.InvariantCulture,
                    "Concurrency violation: the {0} record was changed or deleted by another user.", tableName));
        }

        /// <summary>
        /// The rows the batch's writes touched; -1 for a batch of reads only.
        /// </summary>
        public int RecordsAffected
        {
            get { return reader.RecordsAffected; }
        }

        #endregion

        public bool Read()
        {
            return reader.Read();
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        private Dictionary<string, int> Ordinals
        {
            get
            {
                if (ordinals == null)
                {
                    ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    for (int i = reader.FieldCount - 1; i >= 0; i--)
                        ordinals[reader.GetName(i)] = i;
                }
                return ordinals;
            }
        }

        /// <summary>
        /// The column's value, or null for NULL and for a column the result does not hold.
        /// </summary>
        private object Value(string name)
        {
            int ordinal;
            if (!Ordinals.TryGetValue(name, out ordinal))
                return null;
            object value = reader.GetValue(ordinal);
            return value is DBNull ? null : value;
        }

        private T Get<T>(string name)
        {
            object value = Value(name);
            if (value == null)
                return default(T);
            if (value is T)
                return (T)value;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }

        #region IDataReader

        int IDataReader.Depth
        {
            get { return reader.Depth; }
        }

        bool IDataReader.IsClosed
        {
            get { return reader.IsClosed; }
        }

        int IDataRecord.FieldCount
        {
            get { return reader.FieldCount; }
        }

        object IDataRecord.this[int i]
        {
            get { return reader[i]; }
        }

        object IDataRecord.this[string name]
        {
            get { return reader[name]; }
        }

        void IDataReader.Close()
        {
            reader.Close();
        }

        DataTable IDataReader.GetSchemaTable()
        {
            return reader.GetSchemaTable();
        }

        bool IDataReader.NextResult()
        {
            ordinals = null;
            return reader.NextResult();
        }

        bool IDataRecord.GetBoolean(int i)
        {
            return reader.GetBoolean(i);
        }

        byte IDataRecord.GetByte(int i)
        {
            return reader.GetByte(i);
        }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        char IDataRecord.GetChar(int i)
        {
            return reader.GetChar(i);
        }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        IDataReader IDataRecord.GetData(int i)
        {
            return reader.GetData(i);
        }

        string IDataRecord.GetDataTypeName(int i)
        {
            return reader.GetDataTypeName(i);
        }

        DateTime IDataRecord.GetDateTime(int i)
        {
            return reader.GetDateTime(i);
        }

        decimal IDataRecord.GetDecimal(int i)
        {
            return reader.GetDecimal(i);
        }

        double IDataRecord.GetDouble(int i)
        {
            return reader.GetDouble(i);
        }

        Type IDataRecord.GetFieldType(int i)
        {
            return reader.GetFieldType(i);
        }

        float IDataRecord.GetFloat(int i)
        {
            return reader.GetFloat(i);
        }

        Guid IDataRecord.GetGuid(int i)
        {
            return reader.GetGuid(i);
        }

        short IDataRecord.GetInt16(int i)
        {
            return reader.GetInt16(i);
        }

        int IDataRecord.GetInt32(int i)
        {
            return reader.GetInt32(i);
        }

        long IDataRecord.GetInt64(int i)
        {
            return reader.GetInt64(i);
        }

        string IDataRecord.GetName(int i)
        {
            return reader.GetName(i);
        }

        int IDataRecord.GetOrdinal(string name)
        {
            return reader.GetOrdinal(name);
        }

        string IDataRecord.GetString(int i)
        {
            return reader.GetString(i);
        }

        object IDataRecord.GetValue(int i)
        {
            return reader.GetValue(i);
        }

        int IDataRecord.GetValues(object[] values)
        {
            return reader.GetValues(values);
        }

        bool IDataRecord.IsDBNull(int i)
        {
            return reader.IsDBNull(i);
        }

        #endregion
    }
}
