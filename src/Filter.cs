namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Filters.
    /// </summary>
    public enum Filter
    {
        /// <summary>
        /// Explicit values fix each filter's number regardless of member order.
        /// </summary>
        ShowActive = 0,
        ShowInactive = 1,
        ShowAll = 2
    }
}
