namespace MELDADEX.APP.DB
{
    /// <summary>
    /// How a grid shows and edits a list column.
    /// </summary>
    /// <remarks>
    /// String and vString are names of one type: the table descriptions use either.
    /// </remarks>
    public enum rrTableColumnType
    {
        /// <summary>
        /// Plain text.
        /// </summary>
        vString = 0,

        /// <summary>
        /// The same type as vString.
        /// </summary>
        String = vString,

        /// <summary>
        /// A code or key text that the grid searches on.
        /// </summary>
        vText = 1,

        /// <summary>
        /// A whole number.
        /// </summary>
        vInt = 2,

        /// <summary>
        /// An amount.
        /// </summary>
        vMoney = 3,

        /// <summary>
        /// A date shown without its time.
        /// </summary>
        vDate = 4,

        /// <summary>
        /// A date with its time.
        /// </summary>
        vDateTime = 5,

        /// <summary>
        /// A yes/no flag.
        /// </summary>
        vBoolean = 6,

        /// <summary>
        /// A number shown as one of a list of options, or as the code of a record of a lookup
        /// table.
        /// </summary>
        vOption = 7
    }
}
