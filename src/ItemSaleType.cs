namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Item Sale Types.
    /// </summary>
    public enum ItemSaleType : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Sale by Period.
        /// </summary>
        Period = 1,

        /// <summary>
        /// Sale by Schedule.
        /// </summary>
        Schedule = 2
    }
}
