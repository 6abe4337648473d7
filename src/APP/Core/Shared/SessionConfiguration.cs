namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// What the session was started with.
    /// </summary>
    public class SessionConfiguration
    {
        /// <summary>
        /// The store the session works for; new records take it.
        /// </summary>
        public int StoreID { get; set; }
    }
}
