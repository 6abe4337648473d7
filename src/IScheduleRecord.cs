/*
 * Read-only view of a schedule record: a day range, a time window and slot size, with schedule
 * data exposed as DataTables.
 */
using System;
using System.Data;

namespace MELDADEX.RMS.DB
{
    public interface IScheduleRecord
    {
        int ID { get; }
        int HQID { get; }
        string Description { get; }
        /// <summary>
        /// Slot size of 15 minutes, 30 minutes or one hour.
        /// </summary>
        ScheduleIncrement Increment { get; }
        int StartDay { get; }
        int EndDay { get; }
        DateTime StartTime { get; }
        DateTime EndTime { get;  }
        DataTable Listschedule { get; }
        DataTable Clearschedule { get; }
    }
}
