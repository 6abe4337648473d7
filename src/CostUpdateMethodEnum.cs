namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all cost update method types.
    /// </summary>
    public enum CostUpdateMethodEnum
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Last Cost
        /// </summary>
        LastCost = 1,

        /// <summary>
        /// Average
        /// </summary>
        Average = 2
    }
}
