namespace MELDADEX.APP.DB
{
    /// <summary>
    /// How a filter condition compares its column with its value.
    /// </summary>
    /// <remarks>
    /// Like, Contains and Contain are names of one operator, and so are EndWith, Ending and
    /// SuffixMatch: the list queries use either name.
    /// </remarks>
    public enum rrFilterComparisionOperator
    {
        /// <summary>
        /// The column starts with the value.
        /// </summary>
        StartWith = 0,

        /// <summary>
        /// The column holds the value anywhere.
        /// </summary>
        Like = 1,

        /// <summary>
        /// The same operator as Like.
        /// </summary>
        Contains = Like,

        /// <summary>
        /// The same operator as Like.
        /// </summary>
        Contain = Like,

        /// <summary>
        /// The column ends with the value.
        /// </summary>
        EndWith = 2,

        /// <summary>
        /// The same operator as EndWith.
        /// </summary>
        Ending = EndWith,

        /// <summary>
        /// The same operator as EndWith.
        /// </summary>
        SuffixMatch = EndWith
    }
}
