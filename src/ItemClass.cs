/*
 * Declares the record shapes for item classes: a shared base record with lookup code, titles and
 * dimension count, a fuller record adding department, category, pricing and supplier fields, and a
 * wrapper that pairs that record with its component records. The only table constant sits on an
 * abstract base with no members beyond it.
 */
using System;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.DB
{
	#region Base
	[Serializable]
	public class dorItemClassBase : dorBase
	{
		#region Dimension callout constants
		public const string XA_Dimension1_0 = "Dimension1";
		public const string XA_Dimension2_0 = "Dimension2";
		public const string XA_Dimension3_0 = "Dimension3";
		public const string XA_DefaultDimension = "Default";
		#endregion Dimension callout constants

		#region Business Attributes
		public ItemClassType ClassType;
		public string ItemLookupCode
		{
			get { return _ItemLookupCode; }
			set { _ItemLookupCode = NotNullText(value); }
		}
		public string Title1;
		public string Title2;
		public string Title3;
		public bool UseComponentPrice;
		#endregion Business Attributes

		#region Other Attributes
		public int HQID { get; set; }
		public byte[] TimeStamp { get; set; }
		public string Description { get; set; }
		public byte Dimensions
		{
			get { return _dimensions; }
			// Order matters: set ClassType to Inventory first, or every change here is dropped.
			// With Inventory, 2 stores 2 while 0 or 4 leave the old value; any other type keeps 1.
			set
			{
				if (value <= 0)
					return;									// Minimum is 1
				if (value > 3 || ClassType != ItemClassType.Inventory)
					return;									// Always 1 for non-inventory, maximum 3 for inventory
				_dimensions = value;
			}
		}
		#endregion Other Attributes

		#region Local attributes
		private string _ItemLookupCode = string.Empty;
		/// <summary>
		/// One is both the starting value and the only value a non-inventory class can hold.
		/// </summary>
		private byte _dimensions = 1;
		#endregion Local attributes
	}

	public abstract class doItemClassBase : doBase
	{
		#region Standard constants and types
		public const int TABLE_ID = 951001004;
		#endregion Standard constants and types
	}
	#endregion Base

	#region RAM Class
	[Serializable]
	public class dorItemClass : dorItemClassBase
	{
		#region Business Attributes
		public int DepartmentID { get; set; }
		public int CategoryID { get; set; }
		public decimal Price { get; set; }
		public decimal Cost { get; set; }
		public int SupplierID;
		public int TaxID;
		public byte BarcodeFormat;
		public string Notes;
		public string SubDescription1 { get; set; }
		public string SubDescription2 { get; set; }
		public string SubDescription3 { get; set; }
		#endregion Business Attributes
	}

	[Serializable]
	public class doaItemClass : doaBase<dorItemClass>
	{
		/// <summary>
		/// The record is handed to the base wrapper unchanged.
		/// </summary>
		public doaItemClass(dorItemClass dor) : base(dor) { }

		#region Aggregated Objects
		/// <summary>
		/// Holds the component records that belong to the wrapped item class.
		/// </summary>
		public dorItemClassComponentBase[] Component;
		#endregion Aggregated Objects
	}
	#endregion RAM Class
}
