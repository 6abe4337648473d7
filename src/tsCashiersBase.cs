using System.Linq;

using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;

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
    public static class tsCashiersBase
    {
        /// <summary>
        /// Both trailing constructor arguments are ID here, while Supplier, Item, ItemClass and
        /// Customer pass a code column as the last one.
        /// </summary>
        public static rrTable Build()
        {
            rrTable t = new rrTable("Cashier", rhCashiers.TableName, "ID", "ID"); // No full name as ID not unique
            Build(t);
            return t;
        }

        /// <summary>
        /// Adds the cashier columns to a table from Build() or from elsewhere. Columns are added in
        /// the order listed, so inserting a line moves every column after it.
        /// </summary>
        public static void Build(rrTable table)
        {
            // Captions come from rhCashiers.Field, so a caption changed there changes here too.
            table.AddColumn(new rrTableColumn("LastUpdated", rhCashiers.Field.LastUpdated, rrTableColumnType.vDateTime));
            table.AddColumn(new rrTableColumn("Number", rhCashiers.Field.Number, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("StoreID", rhCashiers.Field.StoreID, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("Name", rhCashiers.Field.Name, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Password", rhCashiers.Field.Password, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("FloorLimit", rhCashiers.Field.FloorLimit, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("ReturnLimit", rhCashiers.Field.ReturnLimit, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("CashDrawerNumber", rhCashiers.Field.CashDrawerNumber, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("SecurityLevel", rhCashiers.Field.SecurityLevel, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("Privileges", rhCashiers.Field.Privileges, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("EmailAddress", rhCashiers.Field.EmailAddress, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("FailedLogonAttempts", rhCashiers.Field.FailedLogonAttempts, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("MaxOverShortAmount", rhCashiers.Field.MaxOverShortAmount, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("MaxOverShortPercent", rhCashiers.Field.MaxOverShortPercent, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("OverShortLimitType", rhCashiers.Field.OverShortLimitType, rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("Telephone", rhCashiers.Field.Telephone, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("PasswordChangedDate", rhCashiers.Field.PasswordChangedDate, rrTableColumnType.vDateTime));
            table.AddColumn(new rrTableColumn("PasswordResetFlag", rhCashiers.Field.PasswordResetFlag, rrTableColumnType.vBoolean));
            table.AddColumn(new rrTableColumn("Inactive", rhCashiers.Field.Inactive, rrTableColumnType.vBoolean));
            
            table.AddColumn(new rrTableColumn("POSTaskpad", rhCashiers.Field.POSTaskpad, rrTableColumnType.vInt)); // hidden, no translation
            // Both columns would otherwise be named Code, so each keeps its bracketed prefix; keep
            // the text exactly as written.
            table.AddColumn(new rrTableColumn("[P].Code", rhCashiers.Field.POSCode, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("[M].Code", rhCashiers.Field.StoreManagerCode, rrTableColumnType.vString));
        }
    }
}
