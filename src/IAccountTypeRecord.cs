/*
 * Read-only view of an account type record: identifiers and code plus due-date rule, grace period,
 * interest rate and minimum charge and payment.
 */
namespace MELDADEX.RMS.DB
{
    public interface IAccountTypeRecord
    {
        int ID { get; }
        string Description { get; }
        int DateDueType { get; }
        int GracePeriod { get; }
        decimal MinimumFinanceCharge { get; }
        decimal AnnualInterestRate { get; }
        int ApplyFinanceChargesOnFinanceCharges { get; }
        decimal MinimumPayment { get; }
        string Code { get; }
        int HQID { get; }
    }
}
