namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Currencies list.
    /// </summary>
    public static class rhCurrencies
    {
        public static string TableName { get { return "Currencies"; } }

        public static class Field
        {
            public static string Description { get { return "Description"; } }
            public static string Code { get { return "Code"; } }
        }
    }
}
