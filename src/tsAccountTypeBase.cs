using MELDADEX.APP;
using MELDADEX.APP.DB;
using System;
using MELDADEX.RMS.Common;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// Primary table AccountType class.
	///
	/// Written by rhTableStructure.vbs
	/// </summary>
	public static class tsAccountTypeBase
	{
		/// <summary>
		/// Create the table with table name, name, key and column definition.
		/// </summary>
		public static rrTable Build()
		{
			// Keyed on ID. The columns are added by Build(table).
			rrTable table = new rrTable("AccountType", rhAccountType.TableName, "ID", "ID");

			Build(table);

			return table;
		}

		/// <summary>
		/// Build the columns of the table.
		/// </summary>
		public static void Build(rrTable table)
		{
			// Adds only Description and Code, both as strings, so it can also extend a table built
			// elsewhere.
			table.AddColumn(new rrTableColumn("Description", rhAccountType.Field.Description, rrTableColumnType.String));
			table.AddColumn(new rrTableColumn("Code", rhAccountType.Field.Code, rrTableColumnType.String));
		}

	} // tsAccountTypeBase class

}
