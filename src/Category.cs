/*
 * Describes a category row as dorCategory and loads such rows from the Category table.
 * doCategory.Select builds the SQL with TableSelectBuilder, runs it on the scope's database,
 * copies each row into a new dorCategory and returns them in a dolRecord.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	[Serializable]
	public class dorCategory : dorBase
	{
		#region Business Attributes
		public string Code
		{
			get { return _code; }
			// Every assignment, including the one made by Select, passes through NotNullCode
			// before it is stored.
			set { _code = NotNullCode(value); }
		}
		public string Name { get; set; }
		public int HQID { get; set; }
		public int DepartmentID { get; set; }
		public bool Inactive { get; set; }
		#endregion Business Attributes

		#region Other Attributes
		public byte[] TimeStamp;
		#endregion Other Attributes

		#region Local attributes
		private string _code = string.Empty;
		#endregion Local attributes
	}

	public class doCategory : doBase
	{
		#region Standard constants and types
		public const string TABLE_NAME = "Category";
		public const int TABLE_ID = 951001002;
		#endregion Standard constants and types

		#region Select
		/// <summary>
		/// These names must match the columns read in the loop below; DBTimeStamp fills TimeStamp.
		/// </summary>
		private const string SELECT_COLUMNS = "A.ID, A.Code, A.Name, A.DepartmentID, A.HQID, A.DBTimeStamp";
		public static dolRecord<dorCategory> Select(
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
			// A positive ID asks for that single row; zero or a negative ID runs the general
			// query.
			if (ID > 0)
				tsb.BuildSingle(sql, ID);
			else
				tsb.BuildSelect(sql);

			// Query
			List<dorCategory> l = new List<dorCategory>();
			using (var r = new SmartDataReader(scope.Database.ExecuteReader(tsb.Command), TABLE_NAME)) {
				while (r.Read()) {
					var dor = new dorCategory();
					dor.ID = r.GetInt32("ID");
					dor.Code = r.GetString("Code");
					dor.Name = r.GetString("Name");
					dor.DepartmentID = r.GetInt32("DepartmentID");
					dor.HQID = r.GetInt32("HQID");
					dor.TimeStamp = r.GetTimeStamp("DBTimeStamp");
					l.Add(dor);
				}
			}
			// With no rows read the list is empty, so an empty array is wrapped.
			return new dolRecord<dorCategory>(l.ToArray());
		}
		#endregion Select
	}
}
