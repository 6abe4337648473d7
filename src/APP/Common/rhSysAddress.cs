/*
 * Supplies fixed English captions for the address columns, each a getter that returns a string
 * literal, so the same text comes back on every call.
 */
namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Captions of the address columns.
    /// </summary>
    public static class rhSysAddress
    {
        public static class Field
        {
            public static string Address { get { return "Address"; } }
            public static string Address2 { get { return "Address 2"; } }
            public static string City { get { return "City"; } }
            public static string State { get { return "State"; } }
            public static string Zip { get { return "Zip"; } }
            public static string Country { get { return "Country"; } }
            public static string Phone { get { return "Phone"; } }
            public static string Fax { get { return "Fax"; } }
            /// <summary>
            /// Spelled with a hyphen, unlike the property name.
            /// </summary>
            public static string EMail { get { return "E-mail"; } }
        }
    }
}
