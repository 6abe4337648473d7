/*
 * Declares the table name, view name and table ID constants for cashier records; the new modifier
 * lets two of them hide doBase members, and no queries are defined here.
 */
using System.Data.SqlClient;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
  /// missing documentation
	/// </summary>
  public class doCashier : doBase
  {
    #region Fields
    public new const string TABLE_NAME = "Cashier";
    public const string TABLE_VIEW = "PublicEmployee";
    public new const int TABLE_ID = 951001006;
    #endregion
    #region Constructor
    /// <summary>
    /// missing documentation
    /// </summary>
    public doCashier()
      : base()
    { }
    #endregion
  }
}
