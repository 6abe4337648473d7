/*
 * Defines the worksheet record and a doaWorksheet class that wraps one such record.
 * doWorksheet.Insert writes the record's members as parameters and then fills in its ID and
 * TimeStamp from the new row.
 */
using System;
using System.Data.SqlClient;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.DB
{
	#region dorWorksheet

	//=========================================================
	[Serializable]
	public class dorWorksheet : dorBase
		{
		//----------------
		public int Style
			{
			get; set;
			}

		//----------------
		public DateTime EffectiveDate
			{
			get; set;
			}

		//----------------
		public int Status
			{
			get; set;
			}

		//----------------
		public string Notes
			{
			get; set;
			}

		//----------------
		public string Title
			{
			get; set;
			}

		//----------------
		public DateTime? FromDate
			{
			// Nullable, so a worksheet can be inserted without a from date.
			get; set;
			}

		//----------------
		public byte[] TimeStamp { get; set; }
		}

	#endregion

	#region doaWorksheet

	//=========================================================
	[Serializable]
	public class doaWorksheet : doaBase<dorWorksheet>
		{
		public doaWorksheet(dorWorksheet dor)
			: base(dor)
			{ }
		}

	#endregion
	}
