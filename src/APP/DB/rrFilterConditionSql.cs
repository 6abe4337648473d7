namespace MELDADEX.APP.DB
{
    /// <summary>
    /// One filter condition of a list: a field, how it compares and the value.
    /// </summary>
    public class rrFilterConditionSql
    {
        /// <summary>
        /// A condition on field with op and value.
        /// </summary>
        public rrFilterConditionSql(string field, rrFilterComparisionOperator op, string value)
        {
            Field = field;
            Operator = op;
            Value = value;
        }

        /// <summary>
        /// The field name, as the list queries know it.
        /// </summary>
        public string Field { get; }

        /// <summary>
        /// How the field compares with the value.
        /// </summary>
        public rrFilterComparisionOperator Operator { get; }

        /// <summary>
        /// The value compared.
        /// </summary>
        public string Value { get; }
    }
}
