using System.Linq;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Helper class to build table based on .xml file
    /// </summary>
    /// <remarks>
    /// This file continue to be updated when later the original .xml files result is modified
    /// It will later be used as fall back when cannot load from .xml file
    /// No further update will be done to the original .xml file itself
    /// 
    /// ItemClass are actually also consist of following (the real table have columns that shared accors these different types)
    /// ItemDimension : Shows class as table
    /// ItemMatrix : Shows class as matrix
    /// 
    /// </remarks>
    public static class tsItemClassBase
    {
        /// <summary>
        /// Default is 0 and Matrix is 1. tsItemBase.View also uses 1, for NonInventory, so a view
        /// number only has meaning together with its own class.
        /// </summary>
        public static class View
        {
            public const int Default = 0;
            public const int Matrix = 1;
        }

        public static rrTable Build()
        {
            // ItemLookupCode is the last constructor argument and is added below as a vText
            // column.
            rrTable t = new rrTable("ItemClass", rhItemClass.TableName, "ID", "ItemLookupCode");
            Build(t);
            return t;
        }

        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("ItemLookupCode", rhItemClass.Field.ItemLookupCode, rrTableColumnType.vText));
            table.AddColumn(new rrTableColumn("Description", rhItemClass.Field.Description, rrTableColumnType.vString));
            // The option text comes from rhItemClass instead of being written inline, so the list
            // stays the one kept there.
            table.AddColumn(new rrTableColumn("ClassType", rhItemClass.Field.ClassType, rrTableColumnType.vOption, 0, rhItemClass.Option.Text.ClassType(false)));
            table.AddColumn(new rrTableColumn("Dimensions", rhItemClass.Field.Dimensions, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("Title1", rhItemClass.Field.Title1, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Title2", rhItemClass.Field.Title2, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Title3", rhItemClass.Field.Title3, rrTableColumnType.vString));
        }
    }
}
