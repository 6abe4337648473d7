namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Cashier Over Short Limit Types.
    /// </summary>
    public enum CashierOverShortLimitType : int
    {
        /// <summary>
        /// No Limit
        /// </summary>
        NoLimit = 0,

        /// <summary>
        /// Limit by Amount
        /// </summary>
        LimitAmount = 1,

        /// <summary>
        /// Limit by Percentage
        /// </summary>
        LimitPercentage = 2
    }
}
