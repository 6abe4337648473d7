using System;
using System.Data.SqlClient;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Makes the commands of a scope, sets their parameters and runs readers on the scope's
    /// connection.
    /// </summary>
    public class SqlDatabase
    {
        private readonly SqlConnection connection;

        internal SqlDatabase(SqlConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// A text command with no text yet; the caller sets CommandText.
        /// </summary>
        public SqlCommand GetSqlStringCommand()
        {
            return new SqlCommand();
        }

        /// <summary>
        /// A text command for sql.
        /// </summary>
        public SqlCommand GetSqlStringCommand(string sql)
        {
            return new SqlCommand(sql);
        }

        /// <summary>
        /// Runs command on the scope's connection and gives its reader.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlCommand command)
        {
            command.Connection = connection;
            return command.ExecuteReader();
        }

        /// <summary>
        /// Adds a parameter typed from value; null goes as NULL.
        /// </summary>
        public void AddParameter(SqlCommand command, string name, object value)
        {
            command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Sets the value of the declared parameter name.
        /// </summary>
        public void SetParamValue(SqlCommand command, string name, int value)
        {
            new SmartCommand(command).SetParamValue(name, value);
        }

        /// <summary>
        /// Sets the value of the declared parameter name.
        /// </summary>
        public void SetParamValue(SqlCommand command, string name, string value)
        {
            new SmartCommand(command).SetParamValue(name, value);
        }

        /// <summary>
        /// Sets the value of the declared uniqueidentifier parameter name.
        /// </summary>
        public void SetParamValue(SqlCommand command, string name, Guid value)
        {
            command.Parameters[name].Value = value;
        }
    }
}
