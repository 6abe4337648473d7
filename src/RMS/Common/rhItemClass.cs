namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title, column captions and option lists of the Item Classes list.
    /// </summary>
    public static class rhItemClass
    {
        public static string TableName { get { return "Item Classes"; } }

        public static class Field
        {
            public static string ItemLookupCode { get { return "Class Code"; } }
            public static string Description { get { return "Description"; } }
            public static string ClassType { get { return "Class Type"; } }
            public static string Dimensions { get { return "Dimensions"; } }
            public static string Title1 { get { return "Title 1"; } }
            public static string Title2 { get { return "Title 2"; } }
            public static string Title3 { get { return "Title 3"; } }
        }

        public static class Option
        {
            public static class Text
            {
                /// <summary>
                /// The class types in value order, "a;b"; with withEmpty, led by an empty option
                /// for no type.
                /// </summary>
                public static string ClassType(bool withEmpty)
                {
                    return (withEmpty ? ";" : string.Empty) + "Inventory;Non-Inventory";
                }
            }
        }
    }
}
