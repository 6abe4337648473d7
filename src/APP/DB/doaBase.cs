using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Wraps the record that an Update call writes.
    /// </summary>
    [Serializable]
    public class doaBase<T> where T : dorBase
    {
        /// <summary>
        /// Wraps dor.
        /// </summary>
        public doaBase(T dor)
        {
            REC = dor;
        }

        /// <summary>
        /// The wrapped record.
        /// </summary>
        public T REC { get; }
    }
}
