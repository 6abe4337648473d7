namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines a token usage type.
    /// </summary>
    public enum enTokenType : short
    {
        /// <summary>
        /// Specifies a one time use token.
        /// </summary>
        OneTime = 2,

        /// <summary>
        /// Specifies an in store token.
        /// </summary>
        Recurring = 3
    }
}
