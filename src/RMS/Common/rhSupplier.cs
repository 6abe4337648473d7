namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Suppliers list.
    /// </summary>
    public static class rhSupplier
    {
        public static string TableName { get { return "Suppliers"; } }

        public static class Field
        {
            public static string Code { get { return "Code"; } }
            public static string Name { get { return "Name"; } }
            public static string Contact { get { return "Contact"; } }
        }
    }
}
