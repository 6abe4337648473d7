using System;
using System.Data;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// Data class for the primary table Schedule to perform Update.
	///
	/// Written by rhRecordStructure.vbs
	/// </summary>
	[Serializable()]
	public class recScheduleUpdate
	{
		#region "public properties"

		/// <summary>
		/// Set only by the copying constructor. The default constructor leaves it at 0, and there
		/// is no setter.
		/// </summary>
		private Int32 _id;

		/// <summary>
		/// ID - read only
		/// </summary>
		public Int32 ID
		{
			get { return _id; }
		}

		/// <summary>
		/// Description
		/// </summary>
		public String Description { get; set; }

		/// <summary>
		/// HQID
		/// </summary>
		public Int32 HQID { get; set; }

		/// <summary>
		/// Increment
		/// </summary>
		public ScheduleIncrement Increment { get; set; }

		#endregion // "public properties"

		/// <summary>
		/// Initialize an instance of recScheduleUpdate.
		/// </summary>
		public recScheduleUpdate()
		{
			_id = 0;
		}

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Int32 StartDay { get; set; }
        public Int32 EndDay { get; set; }

		/// <summary>
		/// Initialize an instance of recScheduleUpdate.
		/// </summary>
		/// <param name="rec"></param>
		public recScheduleUpdate(IScheduleRecord rec)
		{
			// Copies field by field. The two DataTable properties are shared by reference, so
			// changes to their rows show in both records.
			_id = rec.ID;
			HQID = rec.HQID;
			Description = rec.Description;
			Increment = rec.Increment;
			StartDay = rec.StartDay;
			EndDay = rec.EndDay;
			StartTime = rec.StartTime;
			EndTime = rec.EndTime;
            Listschedule = rec.Listschedule;
            Clearschedule = rec.Clearschedule;
		}

        public DataTable Listschedule { get; set; }
        public DataTable Clearschedule { get; set; }

	} // recScheduleUpdate class
}
