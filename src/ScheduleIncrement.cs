namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Schedule Intervals.
    /// </summary>
    public enum ScheduleIncrement : byte
    {
        /// <summary>
        /// 15 Minute Interval.
        /// </summary>
        Minutes15 = 0,

        /// <summary>
        /// 30 Minute Interval.
        /// </summary>
        Minutes30 = 1,

        /// <summary>
        /// 1 Hour Interval.
        /// </summary>
        Hours1 = 2
    }
}
