using System;
using System.Data;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// Data class for the primary table Schedule.
	///
	/// Written by rhRecordStructure.vbs
	/// </summary>
	[Serializable()]
	public class recSchedule : IScheduleRecord
	{
		#region "public properties"

		/// <summary>
		/// Int32 ID
		/// </summary>
		public Int32 ID { get; set; }

		/// <summary>
		/// Int32 HQID
		/// </summary>
		public Int32 HQID { get; set; }

		/// <summary>
		/// String Description
		/// </summary>
		public String Description { get; set; }

		/// <summary>
		/// ScheduleIncrement Increment
		/// </summary>
		public ScheduleIncrement Increment { get; set; }

        /// <summary>
        /// These hold the last segment read by doSchedule.Get; the segments themselves are in
        /// Listschedule.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Int32 StartDay { get; set; }
        public Int32 EndDay { get; set; }

        public DataTable Listschedule { get; set; }
        /// <summary>
        /// Segments deleted by the schedule update before Listschedule is written. May be null.
        /// </summary>
        public DataTable Clearschedule { get; set; }

		#endregion // "public properties"

	} // recSchedule class
}
