/*
 * Holds the table name and numeric table id for the Alias table.
 */
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	public class doItemAlias : doBase
	{
		#region Standard constants and types
		public const string TABLE_NAME = "Alias";
		public const int TABLE_ID = 951001027;
		#endregion Standard constants and types
	}
}
