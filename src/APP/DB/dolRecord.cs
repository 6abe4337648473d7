using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The records a list read gave, with the page and record counts of a paged read.
    /// </summary>
    [Serializable]
    public class dolRecord<T> where T : dorBase
    {
        /// <summary>
        /// Records of an unpaged read: both counts are zero.
        /// </summary>
        public dolRecord(T[] records)
            : this(records, 0, 0)
        {
        }

        /// <summary>
        /// Records of a paged read with its counts.
        /// </summary>
        public dolRecord(T[] records, int totalPages, int totalRecords)
        {
            Records = records;
            PageCount = totalPages;
            RecordCount = totalRecords;
        }

        /// <summary>
        /// The records read.
        /// </summary>
        public T[] Records { get; }

        /// <summary>
        /// The number of pages the whole list fills.
        /// </summary>
        public int PageCount { get; }

        /// <summary>
        /// The number of records in the whole list.
        /// </summary>
        public int RecordCount { get; }
    }
}
