namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Account Types list.
    /// </summary>
    public static class rhAccountType
    {
        public static string TableName { get { return "Account Types"; } }

        public static class Field
        {
            public static string Description { get { return "Description"; } }
            public static string Code { get { return "Code"; } }
        }
    }
}
