/*
 * Runs the library once against the SQL Server database named by the first argument. It first
 * sends Schema.sql, read from a Schema folder beside the built program, over a plain
 * SqlConnection. Only then does it open one SqlDatabaseScope, in which it stores a cashier, logs
 * in as that cashier, stores an item and prints every item the select returns. The shared
 * connection setting is assigned before that scope opens.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.DB;
using MELDADEX.RMS.DB;

namespace MELDADEX.RMS.DB.Example
{
    /// <summary>
    /// Uses the library as the back office does, on the database the connection string in the
    /// first argument names: creates the schema, adds a cashier and logs in, adds an item and
    /// lists the items.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no connection string nothing can run, and exit code 2 tells this usage error
            // apart from a normal end, which returns 0.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- \"<connection string>\"");
                return 2;
            }
            AppSettings.Database.ConnectionString = args[0];

            // The whole script goes out as a single command, so it cannot contain GO separators,
            // which SQL Server does not accept.
            using (SqlConnection connection = new SqlConnection(args[0]))
            using (SqlCommand schema = new SqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", "Schema.sql")), connection))
            {
                connection.Open();
                schema.ExecuteNonQuery();
            }

            using (SqlDatabaseScope scope = new SqlDatabaseScope())
            {
                dorCashiers cashier = new dorCashiers { Number = "1001", Name = "Ann Lee", Password = "s3cret", RecState = DataRecState.Inserted };
                new doCashiers().Update(scope, new doaCashiers(cashier));
                dorCashiers login = doCashiers.Login(scope, "1001", "s3cret");
                Console.WriteLine("Cashier {0}: {1} (ID {2}), password {3}", login.Number, login.Name, login.ID,
                    login.Password == "s3cret" ? "matches" : "does not match");

                dorItem item = new dorItem { ItemLookupCode = "WIDGET-1", Description = "Blue widget", Price = 2.50m, Cost = 1.20m, RecState = DataRecState.New };
                new doItem().Update(scope, item, DateTime.Now, false, false, 0);
                dolRecord<dorItemBase> items = doItem.Select(scope, new rrTableQuery(doItem.TABLE_NAME, "ID", "ItemLookupCode"), 0, null, 0);
                foreach (dorItemBase listed in items.Records)
                    Console.WriteLine("Item {0}: {1} at {2:0.00} (ID {3})", listed.ItemLookupCode, listed.Description, listed.Price, listed.ID);
            }
            return 0;
        }
    }
}
