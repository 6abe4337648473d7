namespace MELDADEX.RMS.DB
{
    using System;
    using System.Data.SqlClient;
    using System.Text;

    using MELDADEX.APP.DB;

    /// <summary>
    /// Business Object (DOR) for <strong>Tax</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>
    [Serializable()]
    public class dorTax : dorBase
    {
        /// <summary>
        /// Starts as an empty string, so Code is not null before the first assignment.
        /// </summary>
        private string _code = string.Empty;
        /// <summary>
        /// Database 'Tax.code' field getter/setter<br />
        /// </summary>
        public string Code
        {
            get { return _code; }
            // Every assigned value passes through NotNullCode before it is stored.
            set { _code = NotNullCode(value); }
        }

        /// <summary>
        /// Database 'Tax.Description' field getter/setter<br />
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Database 'Tax.HQID' field getter/setter<br />
        /// </summary>
        public int HQID { get; set; }

        /// <summary>
        /// Database 'Tax.Inactive' field getter/setter<br />
        /// </summary>
        public bool Inactive { get; set; }

        /// <summary>
        /// Database 'Tax.DBTimeStamp' field getter/setter<br />
        /// </summary>
        public byte[] TimeStamp;

   }

    /// <summary>
    /// Business Operator (DOR) for <strong>Tax</strong> table.<br />
    /// <br />
    /// <br />
    /// </summary>
    public class doTax : doBase
    {
        /// <summary>
        /// Table name that this adapter class represents<br />
        /// </summary>
        public const string TABLE_NAME = "Tax";

        /// <summary>
        /// Table ID number for 'Tax'.<br />
        /// </summary>
        public const int TABLE_ID = 951001003;


        /// <summary>
        /// SQL Select statement for future use<br />
        /// </summary>
        private const string LIST_SELECT = "A.ID, A.code, A.Description, A.HQID, A.DBTimeStamp";

        /// <summary>
        /// Get single database record by ID or by first char or all records using paging options<br />
        /// <br />
        /// Single record of 'ID' field is retrieved if ID value is greater than zero.<br />
        /// The first character of search of 'code' field is retrieved if ID is zero and param is otherwise NULL.<br />
        /// All record of  field is retrieved if both ID is zero and param is NULL.<br />
        /// Records returned can be limited by 'ID' and 'param' value.<br />
        /// </summary>
        public static MELDADEX.APP.DB.dolRecord<dorTax> Select(
            MELDADEX.APP.DB.SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
			// Without a query, a default one is built for the Tax table with "ID" and "Code". A
			// supplied query is used as given, with no table name check.
			if (query == null)
				query = new rrTableQuery(TABLE_NAME, "ID", "Code");

			// LIST_SELECT has no Inactive column, so Inactive keeps its default of false in the
			// results.
			rrSelectQuery selectQuery = new rrSelectQuery(LIST_SELECT);
			TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID);

            // Zero or a negative ID lists records. A positive ID reads that single record.
            if (ID <= 0)
            {
                builder.BuildSelect(selectQuery);
            }
            else
            {
                builder.BuildSingle(selectQuery, ID);
            }

            System.Collections.Generic.List<dorTax> list = new System.Collections.Generic.List<dorTax>();
            using (SmartDataReader dr = new SmartDataReader(scope.Database.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (dr.Read())
                {
                    dorTax dor = new dorTax();

                    dor.ID = dr.GetInt32("ID" );
                    dor.Code = dr.GetString("code" );
                    dor.Description = dr.GetString("Description" );
                    dor.HQID = dr.GetInt32("HQID" );
                    dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp" );
                    list.Add(dor);
                }
            }

            // The result carries no page or record counts.
            return new dolRecord<dorTax>(list.ToArray());
        }
   }
}
