namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Captions of the columns every record has.
    /// </summary>
    public static class rhSysRecord
    {
        public static class Field
        {
            public static string LastUpdated { get { return "Last Updated"; } }
        }
    }
}
