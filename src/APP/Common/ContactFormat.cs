namespace MELDADEX.APP.Common
{
    /// <summary>
    /// How a contact's name is shown.
    /// </summary>
    public static class ContactFormat
    {
        /// <summary>
        /// The first and last name with a space between, leaving out an empty one: "Ann Lee",
        /// or "Lee" alone.
        /// </summary>
        public static string GetName(recContactName name)
        {
            string first = (name.First ?? string.Empty).Trim();
            string last = (name.Last ?? string.Empty).Trim();
            return (first + " " + last).Trim();
        }
    }
}
