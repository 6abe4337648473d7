/*
 * Cashier data access on the generic doaBase; its constructor only forwards the dorCashiers
 * argument to the base.
 */
using System;
using System.Data.SqlClient;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;

namespace MELDADEX.RMS.DB
{
    [Serializable()]
    public class doaCashiers : doaBase<dorCashiers>
    {
        #region CONSTRUCTORS

        public doaCashiers(dorCashiers dor) : base(dor) { }
        #endregion
    }
}
