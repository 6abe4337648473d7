namespace MELDADEX.APP.DB
{
    /// <summary>
    /// A named value for a parameter that a filter text uses, such as @Number in
    /// "A.Number = @Number".
    /// </summary>
    public class SqlParamValue
    {
        /// <summary>
        /// The parameter name with its @ and its value.
        /// </summary>
        public SqlParamValue(string name, object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// The parameter name, with its @.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The value; null goes as NULL.
        /// </summary>
        public object Value { get; }
    }
}
