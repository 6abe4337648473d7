/*
 * Supplies fixed English text for the Items list: its title, one caption per column, and the
 * item-type choices as one semicolon-separated string built on request.
 */
namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title, column captions and option lists of the Items list.
    /// </summary>
    public static class rhItem
    {
        public static string TableName { get { return "Items"; } }

        public static class Field
        {
            public static string ItemLookupCode { get { return "Item Lookup Code"; } }
            public static string Description { get { return "Description"; } }
            public static string ItemType { get { return "Item Type"; } }
            public static string SubDescription1 { get { return "Sub Description 1"; } }
            public static string SubDescription2 { get { return "Sub Description 2"; } }
            public static string SubDescription3 { get { return "Sub Description 3"; } }
            public static string BinLocation { get { return "Bin Location"; } }
            public static string Price { get { return "Price"; } }
            public static string Cost { get { return "Cost"; } }
            public static string Quantity { get { return "Quantity"; } }
            public static string QuantityCommitted { get { return "Quantity Committed"; } }
            public static string Department { get { return "Department"; } }
            public static string Category { get { return "Category"; } }
        }

        public static class Option
        {
            public static class Text
            {
                /// <summary>
                /// The item types in value order, "a;b"; with withEmpty, led by an empty option
                /// for no type.
                /// </summary>
                public static string ItemType(bool withEmpty)
                {
                    // With withEmpty true the result is ";Standard;Non-Inventory", and splitting
                    // it on ';' gives an empty first entry. That moves Standard from index 0 to 1
                    // and Non-Inventory from 1 to 2, so callers must read positions the same way
                    // they asked for them.
                    return (withEmpty ? ";" : string.Empty) + "Standard;Non-Inventory";
                }
            }
        }
    }
}
