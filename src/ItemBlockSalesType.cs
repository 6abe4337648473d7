namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Item Block Sales Types.
    /// </summary>
    public enum ItemBlockSalesType : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,

        /// <summary>
        /// Blocking by Period.
        /// </summary>
        Period = 1,

        /// <summary>
        /// Blocking by Schedule.
        /// </summary>
        Schedule = 2
    }
}
