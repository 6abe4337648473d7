namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines the types of history that can occur for an account.
    /// </summary>
    public enum AccountReceivableHistoryType
    {
        /// <summary>
        /// Charge transaction.
        /// </summary>
        Charge,
        
        /// <summary>
        /// Return transaction.
        /// </summary>
        Return,
        
        /// <summary>
        /// Payment transaction.
        /// </summary>
        Payment,

        /// <summary>
        /// Transfer transaction.
        /// </summary>
        Transfer,

        /// <summary>
        /// Remote payment transaction.
        /// </summary>
        RemotePayment = 7,

        /// <summary>
        /// Refund transaction.
        /// </summary>
        Refund = 4,

        /// <summary>
        /// POS Adjustment transaction.
        /// </summary>
        Adjustment,

        /// <summary>
        /// HQ Adjustment transaction.
        /// </summary>
        HQAdjustment
    };
}
