namespace MELDADEX.APP.DB
{
    /// <summary>
    /// The parts of a list read that the data object gives the select builder: the select list,
    /// the joins, the related tables, a filter with its parameters and an order.
    /// </summary>
    public class rrSelectQuery
    {
        /// <summary>
        /// A read of select from the query's table, with no joins.
        /// </summary>
        public rrSelectQuery(string select)
            : this(select, null, null)
        {
        }

        /// <summary>
        /// A read of select with the join text and the related tables it names.
        /// </summary>
        public rrSelectQuery(string select, string join, string related)
        {
            Select = select;
            Join = join;
            Related = related;
        }

        /// <summary>
        /// The select list. It may start with SELECT, and may carry its own FROM, in which case
        /// the query's table is not added.
        /// </summary>
        public string Select { get; set; }

        /// <summary>
        /// Join text that follows the FROM.
        /// </summary>
        public string Join { get; set; }

        /// <summary>
        /// The tables that the joins relate, such as "Supplier:SupplierID;Item:TagAlongItem".
        /// </summary>
        public string Related { get; set; }

        /// <summary>
        /// A condition in SQL, such as "A.Number = @Number"; null for none.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Sort text such as "A.TransactionNumber Desc"; null sorts as the query says.
        /// </summary>
        public string Order { get; set; }

        /// <summary>
        /// The values of the parameters the filter names.
        /// </summary>
        public SqlParamValue[] Parameters { get; set; }
    }
}
