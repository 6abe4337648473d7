using System.Data.SqlClient;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A unit of work on one database connection, as the select builder and the list queries
    /// use it.
    /// </summary>
    public interface ISqlDatabaseScope
    {
        /// <summary>
        /// Runs command on the scope's connection and gives its reader.
        /// </summary>
        SqlDataReader ExecuteReader(SqlCommand command);
    }
}
