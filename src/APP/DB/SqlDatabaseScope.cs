using System;
using System.Data.SqlClient;
using MELDADEX.APP.Core.Shared;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Holds the open connection of one unit of work. Commands are built once by the data objects
    /// and run again under later scopes, so every command is bound to this scope's connection when
    /// the scope runs it.
    /// </summary>
    public class SqlDatabaseScope : ISqlDatabaseScope, IDisposable
    {
        private readonly SqlConnection connection;

        /// <summary>
        /// Opens a scope on the connection string of AppSettings.Database.
        /// </summary>
        public SqlDatabaseScope()
            : this(AppSettings.Database.ConnectionString)
        {
        }

        /// <summary>
        /// Opens a scope on connectionString.
        /// </summary>
        public SqlDatabaseScope(string connectionString)
        {
            connection = new SqlConnection(connectionString);
            connection.Open();
            Database = new SqlDatabase(connection);
        }

        /// <summary>
        /// Makes commands and runs them on this scope's connection.
        /// </summary>
        public SqlDatabase Database { get; }

        /// <summary>
        /// Runs command on this scope's connection and gives its reader.
        /// </summary>
        public SqlDataReader ExecuteReader(SqlCommand command)
        {
            return Database.ExecuteReader(command);
        }

        /// <summary>
        /// Runs command on this scope's connection and gives the number of rows it touched.
        /// </summary>
        public int ExecuteNonQuery(SqlCommand command)
        {
            command.Connection = connection;
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs command on this scope's connection and gives the first column of its first row.
        /// </summary>
        public object ExecuteScalar(SqlCommand command)
        {
            command.Connection = connection;
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
