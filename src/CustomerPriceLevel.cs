namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Customer Price Levels.
    /// </summary>
    public enum CustomerPriceLevel : byte
    {
        /// <summary>
        /// Standard Price (Div, Sec, Item)
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Price A
        /// </summary>
        PriceA = 1,

        /// <summary>
        /// Price B
        /// </summary>
        PriceB = 2,

        /// <summary>
        /// Price C
        /// </summary>
        PriceC = 3,
    };
}
