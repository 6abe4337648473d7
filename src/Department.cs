/*
 * Describes a department row as dorDepartment and loads such rows from the Department table.
 * doDepartment.Select picks a single-row or general query through TableSelectBuilder, reads each
 * row through SmartDataReader into a new dorDepartment and returns the set in a dolRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	[Serializable]
	public class dorDepartment : dorBase
	{
		#region Business Attributes
		public string Code
		{
			get { return _code; }
			set { _code = NotNullCode(value); }
		}
		public string Name { get; set; }
		public int HQID { get; set; }
		public bool Inactive { get; set; }
		#endregion Business Attributes

		#region Other Attributes
		public byte[] TimeStamp;
		#endregion Other Attributes

		#region Local attributes
		/// <summary>
		/// Starts empty so Code is non-null before any value is assigned.
		/// </summary>
		private string _code = string.Empty;
		#endregion Local attributes
	}

	public class doDepartment : doBase
	{
		#region Standard constants and types
		public const string TABLE_NAME = "Department";
		public const int TABLE_ID = 951001001;
		#endregion Standard constants and types

		#region Select
		/// <summary>
		/// Code is listed in lowercase here, and the reader below asks for the same name.
		/// </summary>
		private const string SELECT_COLUMNS = "A.ID, A.code, A.Name, A.HQID, A.DBTimeStamp";
		public static dolRecord<dorDepartment> Select(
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
			// For example ID 5 builds a query for row 5 only, while ID 0 builds one from the query
			// object.
			if (ID > 0)
				tsb.BuildSingle(sql, ID);
			else
				tsb.BuildSelect(sql);

			// Query
			List<dorDepartment> l = new List<dorDepartment>();
			// The using block disposes the reader once all rows are copied.
			using (var r = new SmartDataReader(scope.Database.ExecuteReader(tsb.Command), TABLE_NAME)) {
				while (r.Read()) {
					var dor = new dorDepartment();
					dor.ID = r.GetInt32("ID");
					dor.Code = r.GetString("code");
					dor.Name = r.GetString("Name");
					dor.HQID = r.GetInt32("HQID");
					dor.TimeStamp = r.GetTimeStamp("DBTimeStamp");
					l.Add(dor);
				}
			}
			return new dolRecord<dorDepartment>(l.ToArray());
		}
		#endregion Select
	}
}
