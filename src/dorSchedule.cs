/*
 * Holds one schedule in memory. dorScheduleBase carries the Schedule columns, the fields of a
 * single segment and two DataTables of segments. dorSchedule adds copying from a base item and
 * conversion to recSchedule, and doaSchedule wraps a dorSchedule for doSchedule.Update.
 * Listschedule holds the segments that doSchedule.Get reads and that Insert and Update write,
 * while Clearschedule lists the segments the private Update deletes.
 */
using System;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// dorSchedule Class, it uses for holding Schedule org data.
    /// </summary>
    [Serializable]
    public class dorScheduleBase : dorBase
    {
        public Int32 HQID
        {
            get;
            set;
        }
        private string _Description = string.Empty;
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                // Values pass through NotNullText before storage; the backing field starts as an
                // empty string.
                _Description = NotNullText(value);
            }
        }
        public ScheduleIncrement Increment
        {
            get;
            set;
        }
        /// <summary>
        /// Get sets StartDay, EndDay, StartTime and EndTime from each segment in turn, so they hold
        /// the last one read. Writes take segment values from Listschedule instead.
        /// </summary>
        public Int32 StartDay
        {
            get;
            set;
        }
        public Int32 EndDay
        {
            get;
            set;
        }
        public DateTime StartTime
        {
            get;
            set;
        }
        public DateTime EndTime
        {
            get;
            set;
        }

        public DataTable Listschedule
        {
            get;
            set;
        }
        public DataTable Clearschedule
        {
            get;
            set;
        }
    }
    /// <summary>
    /// dorSchedule Class, it uses for holding schedule data.
    /// </summary>
    [Serializable]
    public class dorSchedule : dorScheduleBase
    {
        public dorSchedule()
        {
        }
        /// <summary>
        /// A null baseItem leaves every property at its default. Both DataTables are copied as
        /// references, so the new object shares them with baseItem.
        /// </summary>
        public dorSchedule(dorScheduleBase baseItem)
        {
            if (baseItem != null)
            {
                ID = baseItem.ID;
                HQID = baseItem.HQID;
                Description = baseItem.Description;
                Increment = baseItem.Increment;
                StartDay = baseItem.StartDay;
                EndDay = baseItem.EndDay;
                StartTime = baseItem.StartTime;
                EndTime = baseItem.EndTime;
                Listschedule = baseItem.Listschedule;
                Clearschedule = baseItem.Clearschedule;
            }
        }
        /// <summary>
        /// HQID is not among the copied values. The DataTables are shared by reference, as in the
        /// copying constructor.
        /// </summary>
        public recSchedule GetRecord()
        {
            recSchedule rec = new recSchedule();
            rec.ID = base.ID;
            rec.Description = this.Description;
            rec.Increment = this.Increment;
            rec.StartDay = this.StartDay;
            rec.EndDay = this.EndDay;
            rec.StartTime = this.StartTime;
            rec.EndTime = this.EndTime;
            rec.Listschedule = this.Listschedule;
            rec.Clearschedule = this.Clearschedule;
            return rec;
        }
    }
}
namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// doaSchedule Class.
    /// </summary>
    [Serializable]
    public class doaSchedule : doaBase<dorSchedule>
    {
        public doaSchedule(dorSchedule dor): base(dor)
        {        
        }
    }
}
