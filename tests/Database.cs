using System;
using System.Data.SqlClient;
using System.IO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELDADEX.RMS.DB.Tests
{
    /// <summary>
    /// A test class's database: a new catalog on the SQL Server stand-in, which runs in this
    /// process on a free loopback port, made from the library's schema script. Tests run one at a
    /// time, since the application settings are shared.
    /// </summary>
    public sealed class Database
    {
        private static readonly Lazy<TdsServer> server = new Lazy<TdsServer>(() =>
        {
            TdsServer started = new TdsServer();
            started.Start(0);
            return started;
        });

        public Database()
        {
            ConnectionString = string.Format("Data Source=127.0.0.1,{0};Initial Catalog=test{1:N};User ID=sa;Password=x;Encrypt=False",
                server.Value.Port, Guid.NewGuid());
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", "Schema.sql")));
        }

        public string ConnectionString { get; }

        /// <summary>
        /// A scope on this catalog, which also becomes the application's database setting.
        /// </summary>
        public SqlDatabaseScope Scope()
        {
            AppSettings.Database.ConnectionString = ConnectionString;
            return new SqlDatabaseScope(ConnectionString);
        }

        /// <summary>
        /// Runs sql with the parameters name, value, name, value, ... and gives its first value.
        /// </summary>
        public object Execute(string sql, params object[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < parameters.Length; i += 2)
                    command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs the INSERT sql with its parameters, as Execute does, and gives the new row's identity.
        /// </summary>
        public int Insert(string sql, params object[] parameters)
        {
            return Convert.ToInt32(Execute(sql + "; SELECT SCOPE_IDENTITY()", parameters));
        }
    }
}
