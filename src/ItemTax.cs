/*
 * Describes an item tax row as dorItemTax and loads such rows from the ItemTax table.
 * doItemTax.Select builds its SQL with TableSelectBuilder, fetching one row for a positive ID or
 * the general query otherwise, copies each row into a new dorItemTax and returns them in a
 * dolRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	[Serializable]
	public class dorItemTax : dorBase
	{
		#region Business Attributes
		public string Code
		{
			get { return _code; }
			// Assignments, including those from Select, go through NotNullCode first.
			set { _code = NotNullCode(value); }
		}
		public string Description { get; set; }
		public int HQID { get; set; }
		public bool Inactive { get; set; }
		#endregion Business Attributes

		#region Other Attributes
		public byte[] TimeStamp;
		#endregion Other Attributes

		#region Local attributes
		private string _code = string.Empty;
		#endregion Local attributes
	}

	public class doItemTax : doBase
	{
		#region Standard constants and types
		public const string TABLE_NAME = "ItemTax";
		public const int TABLE_ID = 951001025;
		#endregion Standard constants and types

		#region Select
		/// <summary>
		/// The reader loop asks for these same names, mapping Description and DBTimeStamp onto the
		/// record.
		/// </summary>
		private const string SELECT_COLUMNS = "A.ID, A.Code, A.Description, A.HQID, A.DBTimeStamp";
		public static dolRecord<dorItemTax> Select(
			SqlDatabaseScope scope,
			rrTableQuery query,
			int ID,
			string param)
		{
			// Defaults
			if (query == null)
				query = new rrTableQuery(TABLE_NAME, "ID", "Code");

			// Build query
			TableSelectBuilder tsb = new TableSelectBuilder(scope, query, ID);
			rrSelectQuery sql = new rrSelectQuery(SELECT_COLUMNS);
			if (ID > 0)
				tsb.BuildSingle(sql, ID);
			else
				tsb.BuildSelect(sql);

			// Query
			List<dorItemTax> l = new List<dorItemTax>();
			// The reader is disposed when the using block ends, after every row is read.
			using (var r = new SmartDataReader(scope.Database.ExecuteReader(tsb.Command), TABLE_NAME)) {
				while (r.Read()) {
					var dor = new dorItemTax();
					dor.ID = r.GetInt32("ID");
					dor.Code = r.GetString("Code");
					dor.Description = r.GetString("Description");
					dor.HQID = r.GetInt32("HQID");
					dor.TimeStamp = r.GetTimeStamp("DBTimeStamp");
					l.Add(dor);
				}
			}
			return new dolRecord<dorItemTax>(l.ToArray());
		}
		#endregion Select
	}
}
