namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Schedules list.
    /// </summary>
    public static class rhSchedule
    {
        public static string TableName { get { return "Schedules"; } }

        public static class Field
        {
            public static string Description { get { return "Description"; } }
        }
    }
}
