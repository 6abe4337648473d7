using System;

namespace MELDADEX.APP.DB
{
    /// <summary>
    /// Base of the table records: the key and the text helpers the property setters use.
    /// </summary>
    [Serializable]
    public class dorBase : dorObject
    {
        /// <summary>
        /// The record's key, the table's ID column.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Gives an empty string for null and the value unchanged otherwise.
        /// </summary>
        protected string NotNullText(string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// Gives an empty string for null, and the value without leading and trailing blanks
        /// otherwise, as codes are stored.
        /// </summary>
        protected string NotNullCode(string value)
        {
            return value == null ? string.Empty : value.Trim();
        }
    }
}
