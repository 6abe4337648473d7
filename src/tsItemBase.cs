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
    /// </remarks>
    public static class tsItemBase
    {
        /// <summary>
        /// Default is 0 and NonInventory is 1. tsItemClassBase.View uses 1 for Matrix, so these
        /// values are not shared.
        /// </summary>
        public static class View
        {
            public const int Default = 0;
            public const int NonInventory = 1;
        }

        /// <summary>
        /// Gives an Item table with no columns. Build() starts from it, so an empty table and a
        /// built one always share the same names and key.
        /// </summary>
        public static rrTable Create()
        {
            return new rrTable("Item", rhItem.TableName, "ID", "ItemLookupCode");
        }

        public static rrTable Build()
        {
            rrTable t = Create();
            Build(t);
            return t;
        }

        /// <summary>
        /// Fills a table from Create() or from elsewhere. Columns go in the order listed.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("LastUpdated", rhSysRecord.Field.LastUpdated, rrTableColumnType.vDate));
            table.AddColumn(new rrTableColumn("ItemLookupCode", rhItem.Field.ItemLookupCode, rrTableColumnType.vText));
            table.AddColumn(new rrTableColumn("Description", rhItem.Field.Description, rrTableColumnType.vString));
            // The option list comes from rhItem rather than being written inline.
            table.AddColumn(new rrTableColumn("ItemType", rhItem.Field.ItemType, rrTableColumnType.vOption, 0, rhItem.Option.Text.ItemType(false)));
            table.AddColumn(new rrTableColumn("SubDescription1", rhItem.Field.SubDescription1, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("SubDescription2", rhItem.Field.SubDescription2, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("SubDescription3", rhItem.Field.SubDescription3, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("BinLocation", rhItem.Field.BinLocation, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Price", rhItem.Field.Price, rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("Cost", rhItem.Field.Cost, rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("Quantity", rhItem.Field.Quantity, rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("QuantityCommitted", rhItem.Field.QuantityCommitted, rrTableColumnType.vMoney));
            // Unlike ItemType, which passes 0 and an option list, this passes 1 and a name,
            // Department. CategoryID below and AccountTypeID in tsCustomerBase use the same form.
            table.AddColumn(new rrTableColumn("DepartmentID", rhItem.Field.Department, rrTableColumnType.vOption, 1, "Department"));
            table.AddColumn(new rrTableColumn("CategoryID", rhItem.Field.Category, rrTableColumnType.vOption, 1, "Category"));
        }
    }
}
