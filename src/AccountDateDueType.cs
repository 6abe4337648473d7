namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all Account Date Due Types.
    /// </summary>
    public enum AccountDateDueType
    {
        /// <summary>
        /// Close Date type.
        /// </summary>
        CloseDate = 1,

        /// <summary>
        /// Invoice Date type.
        /// </summary>
        InvoiceDate = 2
    }
}
