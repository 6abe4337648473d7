namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Base of the data objects that read and write one table.
    /// </summary>
    public class doBase
    {
        /// <summary>
        /// The table name; each data object declares its own.
        /// </summary>
        public const string TABLE_NAME = "";

        /// <summary>
        /// The table number; each data object declares its own.
        /// </summary>
        public const int TABLE_ID = 0;

        /// <summary>
        /// True when the instance holds prepared commands worth keeping for later calls. A data
        /// object that prepares none is not.
        /// </summary>
        public virtual bool Cacheable
        {
            get { return false; }
        }
    }
}
