/*
 * Maps the Currency table to record and data objects and runs its SQL. recCurrencies and
 * recCurrenciesUpdate carry plain values, while dorCurrencies is the data object that doCurrencies
 * fills from a reader and writes back. doCurrencies builds each select, insert, update and delete
 * command on first use, keeps it on the instance and only resets parameter values on later calls.
 * Of the two rates only ExchangeRate is written; ConversionRate is derived as its reciprocal when
 * a row is read, and both also get a decimal text form.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Provides an interface for the Currency database table structure.
    /// </summary>
    [Serializable]
    public class recCurrencies : ICurrenciesRecord
    {
        public int ID { get; set; }
        public int HQID { get; set; }
        public double ExchangeRate { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public int LocaleID { get; set; }
        public double ConversionRate { get; set; }
    }

    /// <summary>
    /// Provides a semi-mutable presentation of the Currency record.
    /// </summary>
    [Serializable]
    public class recCurrenciesUpdate
    {
        /// <summary>
        /// _id is set only by the constructors, so ID cannot change once the object is built; the
        /// parameterless constructor leaves it at 0.
        /// </summary>
        private int _id;
        public int ID
        {
            get { return _id; }
        }

        public int HQID { get; set; }
        public double ExchangeRate { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public int LocaleID { get; set; }
        public double ConversionRate { get; set; }

        public recCurrenciesUpdate()
        {
            _id = 0;
        }
        public recCurrenciesUpdate(ICurrenciesRecord rec)
        {
            _id = rec.ID;
            HQID = rec.HQID;
            ExchangeRate = rec.ExchangeRate;
            Description = rec.Description;
            Code = rec.Code;
            LocaleID = rec.LocaleID;
            ConversionRate = rec.ConversionRate;
        }
    }

    /// <summary>
    /// Provides a base class for the Currency data object representation.
    /// </summary>
    [Serializable]
    public class dorCurrenciesBase : dorBase
    {

        /// <summary>
        /// Description and Code start as empty strings, and their setters pass every value through
        /// NotNullText.
        /// </summary>
        private string _Description = string.Empty;

        private string _Code = string.Empty;



        public int HQID { get; set; }
        public double ExchangeRate { get; set; }
        public string ExchangeRateStr { get; set; }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = NotNullText(value);
            }
        }

        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = NotNullText(value);
            }
        }
        public int LocaleID { get; set; }
        public double ConversionRate { get; set; }

        /// <summary>
        /// ExchangeRateStr and ConversionRateStr are filled only by FillDataRecord and are never
        /// sent by the insert or update commands.
        /// </summary>
        public string ConversionRateStr { get; set; }


    }


    /// <summary>
    /// Provides a data structure for the Currency record.
    /// </summary>
    [Serializable]
    public class dorCurrencies : dorCurrenciesBase
    {
        /// <summary>
        /// Copies the stored values, ID and ConversionRate included, into a new recCurrencies; the
        /// two text forms are not carried over.
        /// </summary>
        public recCurrencies GetRecord()
        {
            recCurrencies rec = new recCurrencies();
            rec.ID = this.ID;
            rec.HQID = this.HQID;
            rec.ExchangeRate = this.ExchangeRate;
            rec.Description = this.Description;
            rec.Code = this.Code;
            rec.LocaleID = this.LocaleID;
            rec.ConversionRate = this.ConversionRate;
            return rec;
        }

      

    }

    /// <summary>
    /// Provides a structure for the Currency data object.
    /// </summary>
    [Serializable]
    public class doaCurrencies : doaBase<dorCurrencies>
    {


        public doaCurrencies(dorCurrencies dor)
            : base(dor)
        {

        }
    }

    /// <summary>
    /// Provides an interface for the Currency database table representing CRUD plus specialized operations.
    /// </summary>
    public class doCurrencies : doBase
    {
        public const string
        TABLE_NAME = "Currency";
        public const int TABLE_ID = 101101014;

        /// <summary>
        /// Each command is created with its parameters on the first call that needs it and kept on
        /// this instance, so later calls only set parameter values.
        /// </summary>
        private SqlCommand Sel_Command = null;
        private SqlCommand Ins_Command = null;
        private SqlCommand Upd_Command = null;
        private SqlCommand Del_Command = null;

        /// <summary>
        /// True once any of the four commands has been built on this instance, false for a fresh
        /// one.
        /// </summary>
        public override bool Cacheable
        {
            get
            {
                if ((Sel_Command != null))
                    return true;
                if ((Ins_Command != null) || (Upd_Command != null) || (Del_Command != null))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Reads one currency by ID, or returns null when no row matches. NULLIF turns a zero
        /// ExchangeRate into NULL before the division, so the query raises no divide-by-zero error
        /// and ConversionRate comes back NULL for that row.
        /// </summary>
        public dorCurrencies Get(SqlDatabaseScope scope, int ID)
        {
            if (Sel_Command == null)
            {
                Sel_Command = scope.Database.GetSqlStringCommand("SELECT "
                + "ID,HQID,ExchangeRate, Description, Code, LocaleID, 1/NULLIF(ExchangeRate, 0) As ConversionRate "
                + "From Currency "
                + "WHERE (ID = @ID)");

                Sel_Command.Parameters.AddRange(new SqlParameter[]
                {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }
            new SmartCommand(Sel_Command).SetParamValue("@ID", ID);
            dorCurrencies dor = null;
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(Sel_Command), doCurrencies.TABLE_NAME))
            {
                if (reader.Read())
                {
                    dor = new dorCurrencies();
                    FillDataRecord(reader, dor);
                }
            }
            return dor;
        }

        /// <summary>
        /// Fills a DOR with the data from an open Currency data reader.
        /// </summary>
        /// <param name="reader">The open Currency data reader.</param>
        /// <param name="dor">The DOR to be filled.</param>
        internal static void FillDataRecord(SmartDataReader reader, dorCurrenciesBase dor)
        {
            double rate = reader.GetDouble("ExchangeRate");
            dor.ID = reader.GetInt32("ID");
            dor.HQID = reader.GetInt32("HQID");
            dor.ExchangeRate = Math.Round(rate, 10);
            // Casting to decimal and formatting with 99 fixed decimals keeps exponent notation
            // out; trailing zeros and then a dangling point are trimmed, so 1.25 becomes "1.25"
            // and 2 becomes "2".
            dor.ExchangeRateStr = ((decimal)dor.ExchangeRate).ToString("f99").TrimEnd('0').TrimEnd('.');
            dor.Description = reader.GetNullString("Description");
            dor.Code = reader.GetNullString("Code");
            dor.LocaleID = reader.GetInt32("LocaleID");
            // The zero test uses the unrounded rate. For a zero rate the value comes from the
            // reader's ConversionRate column, so any reader passed in must supply it; Get's query
            // does so through NULLIF.
            if (rate == 0.0)
            {
                dor.ConversionRate = reader.GetDouble("ConversionRate");
            }
            else
            {
                // The reciprocal is first taken in single precision and kept only when its
                // invariant text has no decimal point, as for a whole result: a rate of 0.5 gives
                // 2, which stays. For a rate of 3 the widened single value shows digits after the
                // point, so the double 1.0 / 3 replaces it.
                dor.ConversionRate = Convert.ToSingle(1.0 / rate);
                if (dor.ConversionRate.ToString(System.Globalization.CultureInfo.InvariantCulture).Contains("."))
                {
                    dor.ConversionRate = 1.0 / rate;
                }
            }
            // Rounding to ten decimals turns the reciprocal of 3 into 0.3333333333, and the text
            // form then reads "0.3333333333".
            dor.ConversionRate = Math.Round(dor.ConversionRate, 10);
            dor.ConversionRateStr = ((decimal)dor.ConversionRate).ToString("f99").TrimEnd('0').TrimEnd('.');
        }

        /// <summary>
        /// Deletes the row whose ID equals dor.ID, then passes the reader to TestConcurrency with
        /// false; no other field of dor is used.
        /// </summary>
        public void Delete(SqlDatabaseScope scope, dorCurrenciesBase dor)
        {
            if (Del_Command == null)
            {
                Del_Command = scope.Database.GetSqlStringCommand("DELETE FROM Currency WHERE (ID = @ID)");

                Del_Command.Parameters.AddRange(new SqlParameter[]
                {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }
            new SmartCommand(Del_Command).SetParamValue("@ID", dor.ID);
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(Del_Command), TABLE_NAME))
            {
                reader.TestConcurrency(false);
            }
        }



        /// <summary>
        /// Chooses the write by the state of doa.REC: New rows are inserted, Modified rows updated,
        /// and any other state writes nothing. One timestamp from local time is handed to whichever
        /// path runs.
        /// </summary>
        public void Update(SqlDatabaseScope scope, doaCurrencies doa)
        {
            DateTime timestamp = DateTime.Now;
            dorCurrencies dor = doa.REC;
            if (dor.RecState == DataRecState.New)
            {
                Insert(scope, dor, timestamp);
            }
            if (dor.RecState == DataRecState.Modified)
            {
                Update(scope, dor, timestamp);
            }
        }

        /// <summary>
        /// The SELECT in the same batch reads the row back by SCOPE_IDENTITY, so the new identity
        /// lands in dor.ID before AcceptChanges runs. ConversionRate is not among the inserted
        /// columns and is derived again on the next read.
        /// </summary>
        public void Insert(SqlDatabaseScope scope, dorCurrencies dor, DateTime timestamp)
        {
            if (Ins_Command == null)
            {
                Ins_Command = scope.Database.GetSqlStringCommand("INSERT INTO Currency ( "
                  + "HQID, "
                  + "ExchangeRate, "
                  + "Description, "
                  + "Code, "
                  + "LocaleID) "
                + "VALUES "
                + "( "
                     + "@HQID,"
                     + "@ExchangeRate,"
                     + "@Description,"
                     + "@Code,"
                    + "@LocaleID); SELECT ID FROM Currency WHERE (ID = SCOPE_IDENTITY())"
                );

                FillCommandParams(Ins_Command);
            }
            SmartCommand command = new SmartCommand(Ins_Command);

            FillCommand(command, dor);
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(Ins_Command), doCurrencies.TABLE_NAME))
            {
                reader.TestConcurrency(true);
                dor.ID = reader.GetInt32("ID");
            }
            dor.AcceptChanges();
        }

        private void Update(SqlDatabaseScope scope, dorCurrencies dor, DateTime timestamp)
        {
            if (Upd_Command == null)
            {
                Upd_Command = scope.Database.GetSqlStringCommand("UPDATE Currency SET "
                    + "HQID=@HQID,"
                    + "ExchangeRate=@ExchangeRate,"
                    + "Description = @Description,"
                    + "Code=@Code, "
                    + "LocaleID=@LocaleID "

                    + " WHERE (ID = @ID)");

                Upd_Command.Parameters.AddRange(new SqlParameter[]
                {   new SqlParameter("@ID", SqlDbType.Int)
                 });
                FillCommandParams(Upd_Command);
            }
            SmartCommand command = new SmartCommand(Upd_Command);
            command.SetParamValue("@ID", dor.ID);
            FillCommand(command, dor);
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(Upd_Command), doCurrencies.TABLE_NAME))
            {

            }
            dor.AcceptChanges();
        }

        /// <summary>
        /// Declares the five parameters that both the insert and update SQL name, so their names
        /// must match the command text. Description is limited to 50 characters, Code to 17, and
        /// ExchangeRate is sent as Decimal.
        /// </summary>
        private static void FillCommandParams(SqlCommand sqlCommand)
        {
            sqlCommand.Parameters.AddRange(new SqlParameter[]
            {
                new SqlParameter("@HQID", SqlDbType.Int),
                new SqlParameter("@ExchangeRate", SqlDbType.Decimal),
                new SqlParameter("@Description", SqlDbType.NVarChar,50),
                new SqlParameter("@Code", SqlDbType.NVarChar,17),
                new SqlParameter("@LocaleID", SqlDbType.Int)
            });
        }

        private static void FillCommand(SmartCommand cmd, dorCurrencies dor)
        {
            cmd.SetParamValue("@HQID", dor.HQID);
            cmd.SetParamValue("@ExchangeRate", dor.ExchangeRate);
            cmd.SetParamValue("@Description", dor.Description);
            cmd.SetParamValue("@Code", dor.Code);
            cmd.SetParamValue("@LocaleID", dor.LocaleID);

        }

        /// <summary>
        /// Counts every Currency row with a new command on each call and converts the scalar result
        /// to int.
        /// </summary>
        public static int Count(SqlDatabaseScope scope)
        {
            SqlCommand command = scope.Database.GetSqlStringCommand("SELECT COUNT(*) FROM Currency");
            return System.Convert.ToInt32(scope.ExecuteScalar(command));
        }


    }
}
