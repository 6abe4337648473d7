namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Account Receivable Types.
    /// </summary>
    public enum AccountReceivableType : int
    {
        /// <summary>
        /// POS Transaction.
        /// </summary>
        Transaction,

        /// <summary>
        /// Finance Charge.
        /// </summary>
        FinCharge,

        /// <summary>
        /// HQ Adjustment.
        /// </summary>
        DebitCredit
    }
}
