namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Pieces of SQL text the list queries share.
    /// </summary>
    public static class SQLQuery
    {
        /// <summary>
        /// The table name in brackets, so reserved words such as Order work: "Order" gives
        /// "[Order]". A bracketed name is kept as it is.
        /// </summary>
        public static string WrapTableName(string name)
        {
            if (name.StartsWith("[") && name.EndsWith("]"))
                return name;
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// The ORDER BY list for sort terms: { "A.Name DESC", "A.ID" } gives "A.Name DESC, A.ID".
        /// </summary>
        public static string BuildOrder(string[] sortOrder)
        {
            return string.Join(", ", sortOrder);
        }
    }
}
