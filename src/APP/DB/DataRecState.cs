namespace MELDADEX.APP.DB
{
    /// <summary>
    /// State of a data object record, which decides what an Update call writes.
    /// </summary>
    /// <remarks>
    /// New and Inserted are two names for one state, and so are Modified and Changed: the data
    /// objects use either name.
    /// </remarks>
    public enum DataRecState
    {
        /// <summary>
        /// The record holds what the table holds; the default of every record.
        /// </summary>
        Unchanged = 0,

        /// <summary>
        /// The record is not in the table yet and is inserted.
        /// </summary>
        New = 1,

        /// <summary>
        /// The same state as New.
        /// </summary>
        Inserted = New,

        /// <summary>
        /// The record was edited and is updated.
        /// </summary>
        Modified = 2,

        /// <summary>
        /// The same state as Modified.
        /// </summary>
        Changed = Modified,

        /// <summary>
        /// The record is to be removed from the table.
        /// </summary>
        Deleted = 3
    }
}
