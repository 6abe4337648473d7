/*
 * Reads and writes rows of the AccountType table. The static Select fetches one row or a full list
 * through TableSelectBuilder. The instance methods Get, Delete, Insert and Update each build a
 * parameterized SqlCommand on first use and keep it in a field, so every later call only sets new
 * parameter values. Fill maps a reader row onto a record and is shared with the list class, so
 * column names in every select list must match what it reads. Update(scope, doa) is the entry
 * point for saving: it picks Insert or the private Update from the record's RecState.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Table AccountType
    /// </summary>
    public class doAccountType : doBase
    {
        /// <summary>
        /// Passed to every SmartDataReader and used as the table name of the default query.
        /// </summary>
        public const string TABLE_NAME = "AccountType";
        public const int TABLE_ID = 101101014;

        /// <summary>
        /// These stay null until the matching method first runs, then live as long as this
        /// instance; Cacheable reports whether any of them exists.
        /// </summary>
        private SqlCommand cmdSelect = null;
        private SqlCommand cmdInsert = null;
        private SqlCommand cmdUpdate = null;
        private SqlCommand cmdDelete = null;

        public override bool Cacheable
        {
            // True as soon as any one command has been built, e.g. after a single Get call, even
            // if the other three are still null.
            get { return (cmdSelect != null) || (cmdInsert != null) || (cmdUpdate != null) || (cmdDelete != null); }
        }

        #region -- Select methods --

        /// <summary>
        /// The "A." prefix relies on the builder aliasing the table as A; DBTimeStamp is selected
        /// here but Fill never reads it.
        /// </summary>
        private const string LIST_SELECT_FIELDS = "A.ID, A.Code,"
            + " A.Description, A.HQID,"
            + " A.DateDueType, A.GracePeriod, A.MinimumFinanceCharge, A.AnnualInterestRate,"
            + " A.ApplyFinanceChargesOnFinanceCharges, A.MinimumPayment,"
            + " A.DBTimeStamp";


        public static dolRecord<dorAccountType> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
            if (query == null)
                query = new rrTableQuery(TABLE_NAME, "ID", "Code");

            rrSelectQuery select = new rrSelectQuery(LIST_SELECT_FIELDS);
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID);
            // A positive ID narrows the query to that one row; zero or a negative ID returns every
            // row the query allows.
            if (ID > 0)
                builder.BuildSingle(select, ID);
            else
                builder.BuildSelect(select);

            List<dorAccountType> records = new List<dorAccountType>();
            using (SmartDataReader reader = new SmartDataReader(
                scope.Database.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorAccountType record = new dorAccountType();
                    Fill(reader, record);
                    records.Add(record);
                }
            }
            // No matching rows give an empty array, not null.
            return new dolRecord<dorAccountType>(records.ToArray());
        }


        public dorAccountType Get(SqlDatabaseScope scope, int ID)
        {
            // The SQL text and the @ID parameter are created only once; later calls reuse the same
            // command object.
            if (cmdSelect == null)
            {
                cmdSelect = scope.Database.GetSqlStringCommand(
                    "SELECT" +
                    " ID, Description,DateDueType,GracePeriod,MinimumFinanceCharge,"
                     + "AnnualInterestRate,ApplyFinanceChargesOnFinanceCharges,"
                     + " MinimumPayment,Code,HQID"
                    + " From AccountType WHERE (ID = @ID)");
                cmdSelect.Parameters.AddRange(new SqlParameter[]{
                    new SqlParameter("@ID", SqlDbType.Int)});
            }
            // Only the parameter value changes per call, which is why the command can be kept in a
            // field.
            new SmartCommand(cmdSelect)
                .SetParamValue("@ID", ID);
            dorAccountType rec = null;
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(cmdSelect), TABLE_NAME))
            {
                // Only the first row is read, and rec stays null when no row has this ID.
                if (reader.Read())
                {
                    rec = new dorAccountType();
                    Fill(reader, rec);
                }
            }
            return rec;
        }

        /// <summary>
        /// Typed to the base record so both dorAccountType and the list class's dorAccountTypeBase
        /// records can be filled; every column read here must appear in the caller's select list.
        /// </summary>
        internal static void Fill(SmartDataReader reader, dorAccountTypeBase dor)
        {
            dor.ID = reader.GetInt32("ID");
            dor.Description = reader.GetNullString("Description");
            dor.DateDueType = reader.GetInt32("DateDueType");
            dor.GracePeriod = reader.GetInt32("GracePeriod");
            dor.MinimumFinanceCharge = reader.GetDecimal("MinimumFinanceCharge");
            dor.AnnualInterestRate = reader.GetDecimal("AnnualInterestRate");
            dor.ApplyFinanceChargesOnFinanceCharges = reader.GetInt32("ApplyFinanceChargesOnFinanceCharges");
            dor.MinimumPayment = reader.GetDecimal("MinimumPayment");
            dor.Code = reader.GetNullString("Code");
            dor.HQID = reader.GetInt32("HQID");
        }

        #endregion

        #region -- Delete methods --

        public void Delete(SqlDatabaseScope scope, dorAccountTypeBase dor)
        {
            if (cmdDelete == null)
            {
                cmdDelete = scope.Database.GetSqlStringCommand(
                    "DELETE FROM AccountType WHERE (ID = @ID)");
                cmdDelete.Parameters.AddRange(new SqlParameter[]{
                    new SqlParameter("@ID", SqlDbType.Int)});
            }
            new SmartCommand(cmdDelete)
                .SetParamValue("@ID", dor.ID);
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(cmdDelete), TABLE_NAME))
            {
                // The same check runs with true after Insert.
                reader.TestConcurrency(false);
            }
        }

        #endregion

        #region -- Update methods --

        public void Update(SqlDatabaseScope scope, doaAccountType doa)
        {
            // Taken once so an insert and an update in the same save would receive the same value.
            DateTime updTime = DateTime.Now;
            dorAccountType dor = doa.REC;
            // The two checks run one after the other, not as else-if, so RecState is read again
            // after Insert has run; records in any other state are left alone.
            if (dor.RecState == DataRecState.New)
                Insert(scope, dor, updTime);
            if (dor.RecState == DataRecState.Modified)
                Update(scope, dor, updTime);
        }

        public void Insert(SqlDatabaseScope scope, dorAccountType dor, DateTime timestamp)
        {
            if (cmdInsert == null)
            {
                // The batch ends with a SELECT on SCOPE_IDENTITY(), so the reader gets back one
                // row holding the ID the database just assigned.
                cmdInsert = scope.Database.GetSqlStringCommand(
                    "INSERT INTO AccountType ("
                     + " Description, DateDueType,GracePeriod,MinimumFinanceCharge,"
                     + "AnnualInterestRate,ApplyFinanceChargesOnFinanceCharges,MinimumPayment,Code,HQID "
                    + ") VALUES ("
                     + " @Description, @DateDueType,@GracePeriod,@MinimumFinanceCharge,@AnnualInterestRate,@ApplyFinanceChargesOnFinanceCharges,@MinimumPayment,@Code,@HQID"
                    + "); SELECT ID FROM AccountType WHERE (ID = SCOPE_IDENTITY())");
                // Parameter definitions are added only when the command is first built; adding
                // them on every call would duplicate the names.
                AddParamsForInsert(cmdInsert);
            }
            AddParamValues(new SmartCommand(cmdInsert), dor);
            using (SmartDataReader reader = new SmartDataReader(
                scope.ExecuteReader(cmdInsert), TABLE_NAME))
            {
                reader.TestConcurrency(true);
                // The generated ID is copied onto the record before AcceptChanges, so the caller's
                // record can be used for later updates or deletes by ID.
                dor.ID = reader.GetInt32("ID");
            }
            dor.AcceptChanges();
        }

        private void Update(SqlDatabaseScope scope, dorAccountType dor, DateTime timestamp)
        {
            if (cmdUpdate == null)
            {
                cmdUpdate = scope.Database.GetSqlStringCommand(
                    "UPDATE AccountType SET"
                     + " Description = @Description, DateDueType = @DateDueType,"
                     + "GracePeriod=@GracePeriod,"
                     + "MinimumFinanceCharge= @MinimumFinanceCharge,"
                     + "AnnualInterestRate=@AnnualInterestRate ,"
                     + "ApplyFinanceChargesOnFinanceCharges=@ApplyFinanceChargesOnFinanceCharges,"
                     + "MinimumPayment=@MinimumPayment,"
                     + "Code=@Code,"
                     + "HQID=@HQID "
                     + " WHERE (ID = @ID)");
                // @ID is added before the shared field parameters; values are later set by name,
                // so the order does not affect binding.
                cmdUpdate.Parameters.AddRange(new SqlParameter[]{
                    new SqlParameter("@ID", SqlDbType.Int)});
                AddParamsForInsert(cmdUpdate);
            }
            SmartCommand cmd = new SmartCommand(cmdUpdate);
            cmd.SetParamValue("@ID", dor.ID);
            AddParamValues(cmd, dor);
            // The reader is opened and disposed at once; its only purpose is to run the UPDATE
            // statement.
            using (new SmartDataReader(
                scope.ExecuteReader(cmdUpdate), TABLE_NAME))
            {
            }
            dor.AcceptChanges();
        }

        /// <summary>
        /// Shared by insert and update so both declare the same types and sizes: Description up to
        /// 50 characters, Code up to 17, ApplyFinanceChargesOnFinanceCharges as Bit while the
        /// record holds it as an int.
        /// </summary>
        private static void AddParamsForInsert(SqlCommand cmd)
        {
            cmd.Parameters.AddRange(new SqlParameter[]{
                new SqlParameter("@Description", SqlDbType.NVarChar, 50),
                new SqlParameter("@DateDueType", SqlDbType.Int),
                new SqlParameter("@GracePeriod", SqlDbType.Int),
                new SqlParameter("@MinimumFinanceCharge", SqlDbType.Money),
                new SqlParameter("@AnnualInterestRate", SqlDbType.Float),
                new SqlParameter("@ApplyFinanceChargesOnFinanceCharges", SqlDbType.Bit),
                new SqlParameter("@MinimumPayment", SqlDbType.Money),
                new SqlParameter("@Code",SqlDbType.NVarChar,17),
                new SqlParameter("@HQID", SqlDbType.Int)
            });
        }

        private static void AddParamValues(SmartCommand cmd, dorAccountType dor)
        {
            cmd.SetParamValue("@Description", dor.Description);
            cmd.SetParamValue("@DateDueType", dor.DateDueType);
            cmd.SetParamValue("@GracePeriod", dor.GracePeriod);
            cmd.SetParamValue("@MinimumFinanceCharge", dor.MinimumFinanceCharge);
            cmd.SetParamValue("@AnnualInterestRate", dor.AnnualInterestRate);
            cmd.SetParamValue("@ApplyFinanceChargesOnFinanceCharges", dor.ApplyFinanceChargesOnFinanceCharges);
            cmd.SetParamValue("@MinimumPayment", dor.MinimumPayment);
            cmd.SetParamValue("@Code", dor.Code);
            cmd.SetParamValue("@HQID", dor.HQID);
        }

        #endregion

        #region -- Count methods --

        /// <summary>
        /// Builds a fresh command each call and keeps nothing, so it does not affect Cacheable; the
        /// scalar is converted with Convert.ToInt32.
        /// </summary>
        public static int Count(SqlDatabaseScope scope)
        {
            SqlCommand cmd = scope.Database.GetSqlStringCommand(
                "SELECT COUNT(*) FROM AccountType");
            return Convert.ToInt32(scope.ExecuteScalar(cmd));
        }

        #endregion
    }
}
