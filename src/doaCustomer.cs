using System;
using System.Data.SqlClient;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
  /// missing documentation
	/// </summary>
  [Serializable]
  public class doaCustomer : doaBase<dorCustomer>
  {
    #region Constructor
    /// <summary>
    /// missing documentation
    /// </summary>
    public doaCustomer(dorCustomer dor) : base(dor)
    { }
    #endregion
  }
}
