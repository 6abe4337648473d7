namespace MELDADEX.RMS.DB
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using MELDADEX.APP.DB;

    /// <summary>
    /// Business Object (DOR) for <strong>AccountReceivable</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>
    [Serializable()]
    public class dorAccountReceivable : dorBase
    {
        /// <summary>
        /// Database 'AccountReceivable.StoreID' field getter/setter<br />
        /// </summary>
        public int StoreID { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.CustomerID' field getter/setter<br />
        /// </summary>
        public int CustomerID { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.Date' field getter/setter<br />
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.DueDate' field getter/setter<br />
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.OriginalAmount' field getter/setter<br />
        /// </summary>
        public decimal OriginalAmount { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.TransactionNumber' field getter/setter<br />
        /// </summary>
        public int TransactionNumber { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.Type' field getter/setter<br />
        /// </summary>
        public AccountReceivableType Type { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.Balance' field getter/setter<br />
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Database 'AccountReceivable.DBTimeStamp' field getter/setter<br />
        /// </summary>
        public byte[] TimeStamp;

   }

    /// <summary>
    /// Business Operator (DOR) for <strong>AccountReceivable</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>
    public class doAccountReceivable : doBase
    {
        /// <summary>
        /// Table name that this adapter class represents<br />
        /// </summary>
        public const string TABLE_NAME = "AccountReceivable";

        /// <summary>
        /// Table ID number for 'AccountReceivable'.<br />
        /// </summary>
        public const int TABLE_ID = 951001043;


        /// <summary>
        /// SQL command built for updating table<br />
        /// </summary>
        private SqlCommand cmndUpdateSQL = null;

        /// <summary>
        /// SQL Select statement for future use<br />
        /// </summary>
        private const string LIST_SELECT = "A.ID, A.StoreID, A.CustomerID, A.Date, A.DueDate, A.OriginalAmount, A.TransactionNumber, A.Type, A.Balance, A.DBTimeStamp";

        /// <summary>
        /// Get single database record by ID or by first char or all records using paging options<br />
        /// <br />
        /// Single record of 'ID' field is retrieved if ID value is greater than zero.<br />
        /// The first character of search of 'TransactionNumber' field is retrieved if ID is zero and param is otherwise NULL.<br />
        /// All record of  field is retrieved if both ID is zero and param is NULL.<br />
        /// Records returned can be limited by 'ID' and 'param' value.<br />
        /// </summary>
        public static MELDADEX.APP.DB.dolRecord<dorAccountReceivable> Select(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
			// A missing query is replaced by one for this table. A supplied query is first checked
			// against the table name.
			if (query == null)
				query = new rrTableQuery(TABLE_NAME);
			else
				query.TestName(TABLE_NAME);

			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT);
			// An ID of zero or less selects paged list mode. A positive ID fetches that single
			// record.
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID <= 0);
            dorAccountReceivable dor;
			int TotalPages, TotalRecords;
			// When paging setup reports failure, null is returned rather than an empty result.
			if (!builder.BuildPaging(selectQuery, ID, param, out TotalPages, out TotalRecords))
				return null;

			System.Collections.Generic.List<dorAccountReceivable> list = new System.Collections.Generic.List<dorAccountReceivable>();
            using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (dr.Read())
                {
                    dor = new dorAccountReceivable();

                    ReadList(dr, dor);

                    list.Add(dor);
                }
            }

			// Pages are recounted from the rows actually read, and only when paging reported any.
			if (TotalPages > 0)
				TotalPages = builder.CountPages(selectQuery, list.Count);

			return new dolRecord<dorAccountReceivable>(list.ToArray(), TotalPages, TotalRecords);
        }

        /// <summary>
        /// Get all database records that match <i>Table Query</i> or <i>Filter and Parameters</i><br />
        /// <br />
        /// </summary>
        public static dorAccountReceivable[] Select(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query) 
        {
            // Passes a null filter, so only the query's own conditions apply.
            return Select(scope, query, null);
        }

        /// <summary>
        /// Get all database records that match <i>Table Query</i> or <i>Filter and Parameters</i><br />
        /// </summary>
        public static dorAccountReceivable[] Select(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query,
            string filter, params SqlParamValue[] parameters)
        {
			// As in the paged overload, a null query is created for this table and a supplied one
			// is name-checked.
			if (query == null)
				query = new rrTableQuery(TABLE_NAME);
			else
				query.TestName(TABLE_NAME);

			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT);
            selectQuery.Filter = filter;
			selectQuery.Parameters = parameters;
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, true);

			builder.BuildSelect(selectQuery);

            dorAccountReceivable dor;
			System.Collections.Generic.List<dorAccountReceivable> list = new System.Collections.Generic.List<dorAccountReceivable>();
            using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(builder.Command), TABLE_NAME)) 
            {
                while (dr.Read())
                {
                    dor = new dorAccountReceivable();

                    ReadList(dr, dor);

                    list.Add(dor);
                }
            }

            return list.ToArray(); 
        }

        /// <summary>
        /// Method transfers table data from SmartDataReader to dor object.<br />
        /// </summary>
        private static void ReadList(
            SmartDataReader dr,
            dorAccountReceivable dor)
        {
            // Column names read here must match the columns listed in LIST_SELECT.
            dor.ID = dr.GetInt32("ID" );
            dor.StoreID = dr.GetInt32("StoreID" );
            dor.CustomerID = dr.GetInt32("CustomerID" );
            dor.Date = dr.GetDateTime("Date" );
            dor.DueDate = dr.GetDateTime("DueDate" );
            dor.OriginalAmount = dr.GetDecimal("OriginalAmount" );
            dor.TransactionNumber = dr.GetInt32("TransactionNumber" );
            // Type is read through the enum getter, with Transaction passed as the fallback value.
            dor.Type = dr.GetEnum<AccountReceivableType>("Type", AccountReceivableType.Transaction );
            dor.Balance = dr.GetDecimal("Balance" );
            dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp" );
        }

        /// <summary>
        /// Modify en existing record in the 'AccountReceivable' table.<br />
        /// <br />
        /// </summary>
        public void Modify(SqlDatabaseScope scope, dorAccountReceivable dor)
        {
            // The update command is built once and kept on this instance, so the same
            // doAccountReceivable can be reused for many updates.
            if (cmndUpdateSQL == null)
            {
                // Only Balance is written, keyed by ID. Every other field of dor stays as it is in
                // the database.
                cmndUpdateSQL = scope.Database.GetSqlStringCommand(
                    "UPDATE AccountReceivable SET Balance = @Balance " + "WHERE (ID = @ID)");
                cmndUpdateSQL.Parameters.AddRange(
                    new SqlParameter[] {
                                  new SqlParameter("@ID", SqlDbType.Int),
                                  new SqlParameter("@Balance", SqlDbType.Money),
                                         }
                    );
            }

            SmartCommand cmnd= new SmartCommand(cmndUpdateSQL);
            cmnd.SetParamValue("@ID", dor.ID);
            cmnd.SetParamValue("@Balance", dor.Balance);

            // Values are set through the SmartCommand wrapper, and the cached command beneath it
            // is the one executed.
            scope.ExecuteNonQuery(cmndUpdateSQL);
 
            dor.AcceptChanges();
        }
   }
}
