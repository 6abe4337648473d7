/*
 * Defines the QuantityDiscount record and lists QuantityDiscount rows through a table-select
 * builder, returning them wrapped in a dolRecord. Each row is read straight into a new record
 * inside the loop, with no shared parsing helper.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	//=========================================================
	[Serializable]
	public class dorQuantityDiscount : dorBase
	{
		public byte[] TimeStamp = null;

		//----------------------------------
		private String _description;
		public String Description
		{
			get { return _description; }
			set { _description = value; }
		}

		//----------------------------------
		private int _hQID;
		public int HQID
		{
			get { return _hQID; }
			set { _hQID = value; }
		}

		//----------------------------------
		private bool _inactive;
		public bool Inactive
		{
			get { return _inactive; }
			set { _inactive = value; }
		}
	}
	
	//=========================================================
	public class doQuantityDiscount : doBase
	{
		public const string TABLE_NAME = "QuantityDiscount";
		public const int TABLE_ID = 951001026;
    
		#region Select functions

		// -------------------------------------------------------------------------
		public static dolRecord<dorQuantityDiscount> Select(
			SqlDatabaseScope scope,
			rrTableQuery query,
      int ID,
      string param
			)
		{
			// Define query
			if (query == null)
			{
        // Without a caller query, a default is built from the table name and ID alone.
        query = new rrTableQuery(TABLE_NAME, "ID");
			}
			string cols = 
				"A.ID, "+ 
				"A.Description, "+ 
				"A.HQID, "+ 
				"A.DBTimeStamp";

			rrSelectQuery sql = new rrSelectQuery(cols);
      // Set on the query so that rows whose Type is 0 are not selected.
      sql.Filter = "A.Type <> 0";

			// Select the record
      TableSelectBuilder sb = new TableSelectBuilder(scope, query, ID);
			// A positive ID selects just that row; any other value selects every row the query
			// matches.
			if (ID > 0)
			{
        sb.BuildSingle(sql, ID);
			}
			else
			{
				sb.BuildSelect(sql);
			}

      // Create a list
      List<dorQuantityDiscount> list = new List<dorQuantityDiscount>();

			// Fetch the data
			using (SmartDataReader dr = new SmartDataReader(scope.Database.ExecuteReader(sb.Command), TABLE_NAME))
			{
				while (dr.Read())
				{
					dorQuantityDiscount dor = new dorQuantityDiscount();
					// Only ID, Description, HQID and the timestamp are read. Inactive is not in
					// the column list, so it keeps its default of false.
					dor.ID = dr.GetInt32("ID");
					dor.Description = dr.GetString("Description");
					dor.HQID = dr.GetInt32("HQID");

					dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");

          list.Add(dor);
				}
			}

      // Return result
			return new dolRecord<dorQuantityDiscount>(list.ToArray());
		}

	#endregion

	}
}
