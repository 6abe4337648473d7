/*
 * Supplies fixed English captions for the contact name columns, each a getter returning the same
 * string literal on every call.
 */
namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Captions of the contact name columns.
    /// </summary>
    public static class rhSysContact
    {
        public static class Field
        {
            public static string Title { get { return "Title"; } }
            public static string FirstName { get { return "First Name"; } }
            public static string LastName { get { return "Last Name"; } }
            public static string Company { get { return "Company"; } }
        }
    }
}
