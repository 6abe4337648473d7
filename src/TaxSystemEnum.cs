namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Taxation system levels.
    /// </summary>
    public enum TaxSystemEnum
    {
        /// <summary>
        /// Zero, so an unassigned TaxSystemEnum field defaults to None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Tax Collected sales tax system.
        /// Non exlusive - it would read, Tax Collected (Prices includes Tax).
        /// </summary>
        TaxExclusive = 1,


        /// <summary>
        /// VAT sales tax system.
        /// </summary>
        ValueAdded = 2
    }
}
