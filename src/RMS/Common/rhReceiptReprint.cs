namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title of the Receipt Reprint list.
    /// </summary>
    public static class rhReceiptReprint
    {
        public static string TableName { get { return "Receipt Reprint"; } }
    }
}
