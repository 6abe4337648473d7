namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title of the Tip Transactions list.
    /// </summary>
    public static class rhTipTranList
    {
        public static string TableName { get { return "Tip Transactions"; } }
    }
}
