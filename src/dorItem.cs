/*
 * Serializable item records: a base class with identity, description, stock and pricing fields, a
 * full item class adding supplier, pricing tier, sale, sales blocking, commission, ordering and
 * audit fields, and a doaItem type that only hands a dorItem to doaBase. Most members are plain
 * auto-properties. Three setters enforce rules: ItemLookupCode passes every value through
 * NotNullText, and BarcodeFormat and SerialNumberCount ignore out-of-range values and keep what
 * they held before.
 */
using System;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class dorItemBase : dorBase
    {
        /// <summary>
        /// Starts as an empty string rather than null; every later value goes through
        /// base.NotNullText.
        /// </summary>
        private string _itemLookupCode = string.Empty;

        public string ItemLookupCode
        {
            get { return _itemLookupCode; }
            set { _itemLookupCode = base.NotNullText(value); }
        }

        public int HQID { get; set; }

        public DateTime LastUpdated { get; set; }

        public string Description { get; set; }

        public string BinLocation { get; set; }

        public string SubDescription1 { get; set; }

        public string SubDescription2 { get; set; }

        public string SubDescription3 { get; set; }

        public ItemType ItemType { get; set; }

        public bool Inactive { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        public double Quantity { get; set; }

        public double QuantityCommitted { get; set; }

        public int DepartmentID { get; set; }

        public int CategoryID { get; set; }
    }

    [Serializable]
    public class dorItem : dorItemBase
    {
        /// <summary>
        /// Both backing fields start at 0, which each setter's range accepts.
        /// </summary>
        private byte _barcodeFormat;
        private byte _serialNumberCount;

        public string ExtendedDescription { get; set; }
        public string UnitOfMeasure { get; set; }
        public int MessageID { get; set; }
        public int SubCategoryID { get; set; }
        public int SupplierID { get; set; }
        public int TaxID { get; set; }
        public int QuantityDiscountID { get; set; }
        public decimal PriceA { get; set; }
        public decimal PriceB { get; set; }
        public decimal PriceC { get; set; }
        public decimal PriceLowerBound { get; set; }
        public decimal PriceUpperBound { get; set; }
        public decimal MSRP { get; set; }
        public decimal BuydownPrice { get; set; }
        public double BuydownQuantity { get; set; }
        public decimal LastCost { get; set; }
        public decimal ReplacementCost { get; set; }
        public double ReorderPoint { get; set; }
        public double RestockLevel { get; set; }
        public double Weight { get; set; }
        public double TareWeight { get; set; }
        public double TareWeightPercent { get; set; }
        public int TagAlongItem { get; set; }
        public double TagAlongQuantity { get; set; }
        public int ParentItem { get; set; }
        public double ParentQuantity { get; set; }

        public byte BarcodeFormat
        {
            get { return _barcodeFormat; } 
            // Values of 25 and above are silently dropped: after setting 4 and then 30 the
            // property still returns 4, while 24 is accepted.
            set { if (value < 25) _barcodeFormat = value; }
        }


        public ItemSaleType SaleType { get; set; }

        public decimal SalePrice { get; set; }

        public DateTime? SaleStartDate { get; set; }

        public DateTime? SaleEndDate { get; set; }

        public int SaleScheduleID { get; set; }

        public ItemBlockSalesType BlockSalesType { get; set; }

        public DateTime? BlockSalesBeforeDate { get; set; }

        public DateTime? BlockSalesAfterDate { get; set; }

        public int BlockSalesScheduleID { get; set; }

        public string BlockSalesReason { get; set; }

        public ItemCommissionMode CommissionMode { get; set; }

        public decimal CommissionAmount { get; set; }

        public decimal CommissionMaximum { get; set; }

        public float CommissionPercentProfit { get; set; }

        public float CommissionPercentSale { get; set; }

        public byte SerialNumberCount
        {
            get { return _serialNumberCount; }
            // Only 0 to 3 are kept; setting 5 after 2 leaves the value at 2 without any error.
            set { if (value <= 3) _serialNumberCount = value; }
        }

        public bool Taxable { get; set; }

        public bool PriceMustBeEntered { get; set; }

        public bool QuantityEntryNotAllowed { get; set; }

        public bool FoodStampable { get; set; }

        public bool ItemNotDiscountable { get; set; }

        public bool WebItem { get; set; }

        public bool DoNotOrder { get; set; }

        public bool Consignment { get; set; }

        public string UsuallyShip { get; set; }

        public string Notes { get; set; }

        public string PictureName { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime? LastSold { get; set; }

        public DateTime? LastReceived { get; set; }

        public DateTime? LastCounted { get; set; }

        public byte[] TimeStamp { get; set; }

        public string SupplierCode { get; set; }

        public string MessageCode { get; set; }

        public string TagAlongCode { get; set; }

        public string ParentCode { get; set; }

        public int QuantityDiscountItem { get; set; }

    }

    [Serializable]
    public class doaItem : doaBase<dorItem>
    {
        /// <summary>
        /// Adds no behaviour of its own and passes the record straight to the doaBase constructor.
        /// </summary>
        public doaItem(dorItem dor) : base(dor)
        {
        }
    }

}
