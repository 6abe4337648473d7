/*
 * Carries one account type's values as plain get/set properties on top of dorBase and
 * IAccountTypeRecord, with no checks or defaults beyond those of their types. [Serializable] lets
 * runtime serializers copy the object, which also requires dorBase to be serializable.
 */
using System;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Provides a base class for the AccountType data object representation.
    /// </summary>
    [Serializable]
    public class dorAccountTypeBase : dorBase, IAccountTypeRecord
    {
        public string Description { get; set; }
        public int DateDueType { get; set; }
        public int GracePeriod { get; set; }
        public decimal MinimumFinanceCharge { get; set; }
        public decimal AnnualInterestRate { get; set; }
        public int ApplyFinanceChargesOnFinanceCharges { get; set; }
        public decimal MinimumPayment { get; set; }
        public string Code { get; set; }
        public int HQID { get; set; }
    }
}
