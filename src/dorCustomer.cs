using System;

namespace MELDADEX.RMS.DB
{
	/// <summary>
  /// missing documentation
	/// </summary>
  [Serializable]
  public class dorCustomer : dorCustomerBase
  {
    #region Public Auto Properties
    /// <summary>
    ///   Gets or sets the Customer's Price Level.
    /// </summary>
    public CustomerPriceLevel PriceLevel { get; set; }
    /// <summary>
    ///   Gets or sets the current discount a customer is at.
    /// </summary>
    public Single CurrentDiscount { get; set; }
    /// <summary>
    ///   Gets or sets the ID for the default shipping address.
    /// </summary>
    public Int32 PrimaryShipToID { get; set; }
    /// <summary>
    ///   Gets or sets the default shipping service for a shipping address.
    /// </summary>
    public Int32 ShippingServiceID { get; set; }
    /// <summary>
    ///   Gets or sets the Cashier's ID who created this customer.
    /// </summary>
    public Int32 CashierID { get; set; }
    /// <summary>
    ///   Gets or sets the Sales Rep ID.
    /// </summary>
    public Int32 SalesRepID { get; set; }
    /// <summary>
    ///   Gets or sets if finance charges are assessed to this customer.
    /// </summary>
    public Boolean AssessFinanceCharges { get; set; }
    /// <summary>
    ///   Gets or sets if the customer has limited permissions.
    /// </summary>
    public Boolean LimitPurchase { get; set; }
    /// <summary>
    ///   Gets or sets flag, true if this is a layaway Customer
    /// </summary>
    public Boolean LayawayCustomer { get; set; }
    /// <summary>
    ///   Gets or sets if this customer is the employee.
    /// </summary>
    public Boolean Employee { get; set; }
    /// <summary>
    ///   Gets or sets if this customer is tax exempt.
    /// </summary>
    public Boolean TaxExempt { get; set; }
    /// <summary>
    ///   Gets or sets the Tax Number for this customer.
    /// </summary>
    public string TaxNumber { get; set; }


    /// <summary>
    /// Read with GetNullString, so a database null comes through as null. TaxNumber goes through
    /// GetString instead.
    /// </summary>
    public string Notes { get; set; }
    /// <summary>
    ///   Gets or sets the date/time this customer was set up.
    /// </summary>
    public DateTime AccountOpened { get; set; }

    /// <summary>
    /// These totals are read from the row as stored and are not derived here. Select leaves them
    /// unread, since it only fills dorCustomerBase.
    /// </summary>
    public decimal LastClosingBalance { get; set; }
    public decimal TotalSales { get; set; }
    public decimal TotalSavings { get; set; }
    public int TotalVisits { get; set; }


    /// <summary>
    /// These three dates are null when their columns hold no value. AccountOpened, by contrast, is
    /// non-nullable and is always assigned by Set.
    /// </summary>
    public DateTime? LastVisit { get; set; }
    public DateTime? LastStartingDate { get; set; }
    public DateTime? LastClosingDate { get; set; }
    #endregion
  }
}
