using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
  /// missing documentation
	/// </summary>
  [Serializable]
  public class dorCashierBase : dorBase
  {
    /// <summary>
    /// Starts as an empty string. Assigned values pass through NotNullCode, unlike the customer
    /// account number, which uses NotNullText.
    /// </summary>
    private string _number = string.Empty;
    /// <summary>
    /// Gets or sets the VIEWED Number
    /// </summary>
    public string Number { get { return _number; } set { _number = NotNullCode(value); } }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string Telephone { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public string EmailAddress { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public Int16 SecurityLevel { get; set; }
    /// <summary>
    /// missing documentation
    /// </summary>
    public int Privileges { get; set; }
  }
}
