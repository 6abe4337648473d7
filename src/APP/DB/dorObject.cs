using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Root of every data object record: carries the record state.
    /// </summary>
    [Serializable]
    public class dorObject
    {
        /// <summary>
        /// What the next Update does with the record. A new record starts Unchanged; the caller
        /// marks it New or Modified.
        /// </summary>
        public DataRecState RecState { get; set; }

        /// <summary>
        /// Marks the record as matching the table, after it was written.
        /// </summary>
        public void AcceptChanges()
        {
            RecState = DataRecState.Unchanged;
        }
    }
}
