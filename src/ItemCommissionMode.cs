namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all item commission modes.
    /// </summary>
    public enum ItemCommissionMode : int
    {
        /// <summary>
        /// No commissions.
        /// </summary>
        None,

        /// <summary>
        /// Commission paid by the sales rep table
        /// </summary>
        SalesRep,

        /// <summary>
        /// Commission paid by the item table
        /// </summary>
        Item
    }
}
