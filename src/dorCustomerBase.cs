using System;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// Customer fields shared by the paged list and the single-record read. Each read fills an
	/// instance through doCustomer.Set.
	/// </summary>
	[Serializable]
	public class dorCustomerBase : dorBase
	{
    /// <summary>
    /// Starts as an empty string. Assigned values pass through NotNullText instead of being stored
    /// as given.
    /// </summary>
    private string _number = string.Empty;
    /// <summary>
    ///   Gets or sets the Customer's Account Number
    ///   If the number is changed, the value will be standardized
    /// </summary>
    public string AccountNumber { get { return _number; } set { _number = NotNullText(value); } }
    /// <summary>
    ///   Gets or sests the Autonumber for the Table
    /// </summary>
    public Int32 AutoID { get; set; }
    /// <summary>
    ///   Gets or sets the HQID for this customer.
    /// </summary>
    public Int32 HQID { get; set; }
    /// <summary>
    ///   Gets or sets DateTime of last updated date, this is controlled by the database layer.
    /// </summary>
    public DateTime LastUpdated { get; set; }
    /// <summary>
    ///   Gets or sets the Account Type
    /// </summary>
    public Int32 AccountTypeID { get; set; }
    /// <summary>
    ///   Gets or sets the customer's credit limit
    /// </summary>
    public Decimal CreditLimit { get; set; }
    /// <summary>
    ///   Gets or sets the customer's account Balance
    /// </summary>
    public Decimal AccountBalance { get; set; }
    /// <summary>
    ///   Gets or sets if the customer is syncronized from HQ
    /// </summary>
    public Boolean GlobalCustomer { get; set; }
    /// <summary>
    ///   Gets or sets the customer's company
    /// </summary>
    public String Company { get; set; }

    /// <summary>
    /// Created once per instance and exposed get-only. doCustomer.Set fills this existing object in
    /// place instead of replacing it.
    /// </summary>
    private recContactName _detailName = new recContactName();
    /// <summary>
    ///   Gets the contact first and last names for this customer.
    /// </summary>
    public recContactName DetailName { get { return _detailName; } }

    /// <summary>
    /// Also created once per instance. Set writes the address and contact columns into this object.
    /// </summary>
    private recAddress _adrress = new recAddress();
    /// <summary>
    ///   Gets the contact address for this customer.
    /// </summary>
    public recAddress Address { get { return _adrress; } }

    /// <summary>
    ///   Gets or sets the Store ID for this customer.
    /// </summary>
    public Int32 StoreID { get; set; }

    /// <summary>
    ///   Gets the customer's name
    /// </summary>
    public string GetName()
    {
      // A contact name is used when either the last or the first name is non-empty.
      if (!string.IsNullOrEmpty(this.DetailName.Last))
        return ContactFormat.GetName(_detailName);
      if (!string.IsNullOrEmpty(this.DetailName.First))
        return ContactFormat.GetName(_detailName);
      // Only when both names are null or empty does the company stand in. Company has no default,
      // so this can return null.
      return this.Company;
    }

    public string CustomText1 { get; set; }
    public string CustomText2 { get; set; }
    public string CustomText3 { get; set; }
    public string CustomText4 { get; set; }
    public string CustomText5 { get; set; }

    public Double CustomNumber1 { get; set; }
    public Double CustomNumber2 { get; set; }
    public Double CustomNumber3 { get; set; }
    public Double CustomNumber4 { get; set; }
    public Double CustomNumber5 { get; set; }

    public DateTime? CustomDate1 { get; set; }
    public DateTime? CustomDate2 { get; set; }
    public DateTime? CustomDate3 { get; set; }
    public DateTime? CustomDate4 { get; set; }
    public DateTime? CustomDate5 { get; set; }

    /// <summary>
    /// Filled only for PostgreSql and SQLServerSynch. Otherwise it stays Guid.Empty, and AutoID
    /// stays 0 unless the database is PostgreSql.
    /// </summary>
    public Guid SyncGuid { get; set; }
	}
}
