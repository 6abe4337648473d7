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
    public class SmartDataReader : IDisposable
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
            object value = Value(name);
            return value == null ? (DateTime?)null : As<DateTime>(value);
        }

        public int? GetNullInt32(string name)
        {
            object value = Value(name);
            return value == null ? (int?)null : As<int>(value);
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
            return value == null ? default(T) : As<T>(value);
        }

        /// <summary>
        /// A column value that is not NULL, converted to T.
        /// </summary>
        private static T As<T>(object value)
        {
            if (value is T)
                return (T)value;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.CurrentCulture);
        }
    }
}
