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
    public static class tsSupplierBase
    {
        public static rrTable Build()
        {
            // Code is the last constructor argument and is also added below as a vText column.
            rrTable t = new rrTable("Supplier", rhSupplier.TableName, "ID", "Code");
            Build(t);
            return t;
        }

        public static void Build(rrTable table)
        {
            // LastUpdated and the address block take their captions from the shared rhSysRecord
            // and rhSysAddress field sets, the same ones tsCustomerBase uses, so editing those
            // changes both tables.
            table.AddColumn(new rrTableColumn("LastUpdated", rhSysRecord.Field.LastUpdated, rrTableColumnType.vDate));
            // vText, as are the columns named last in the Item, ItemClass and Customer
            // constructors.
            table.AddColumn(new rrTableColumn("Code", rhSupplier.Field.Code, rrTableColumnType.vText));
            table.AddColumn(new rrTableColumn("SupplierName", rhSupplier.Field.Name, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("ContactName", rhSupplier.Field.Contact, rrTableColumnType.vString));
            // Named Address1 here but Address in tsCustomerBase, though both use
            // rhSysAddress.Field.Address.
            table.AddColumn(new rrTableColumn("Address1", rhSysAddress.Field.Address, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Address2", rhSysAddress.Field.Address2, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("City", rhSysAddress.Field.City, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("State", rhSysAddress.Field.State, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Zip", rhSysAddress.Field.Zip, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("Country", rhSysAddress.Field.Country, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("PhoneNumber", rhSysAddress.Field.Phone, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("FaxNumber", rhSysAddress.Field.Fax, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("EmailAddress", rhSysAddress.Field.EMail, rrTableColumnType.vString));
        }
    }
}
