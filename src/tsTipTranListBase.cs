using System;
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
    public static class tsTipTranListBase
    {
        public static rrTable Build()
        {
            rrTable t = new rrTable("RRMPS_AuthPrint", rhTipTranList.TableName , "ID", "ID");
            Build(t);
            return t;
        }

        /// <summary>
        /// Captions are literal strings rather than rhTipTranList field references.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("RMSTranNo", "Transaction No", rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("RMSTranType", "Transaction Type", rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("IsAuthorized", "Is Authorized", rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("IsFinalized", "Is Finalized", rrTableColumnType.vInt));
            // CashierNumber relates through Number. The three columns below share one set of
            // relation arguments and differ only in the relation key, which matches their own
            // column name.
            table.AddColumn(new rrTableColumn("CashierNumber", "Cashier Number", rrTableColumnType.vString)).AddRelation("Number", new rrTableRelation("C", "ID", "ID"));
            table.AddColumn(new rrTableColumn("FirstName", "First Name", rrTableColumnType.vString)).AddRelation("FirstName", new rrTableRelation("CT", "ID", "ID"));
            table.AddColumn(new rrTableColumn("LastName", "Last Name", rrTableColumnType.vString)).AddRelation("LastName", new rrTableRelation("CT", "ID", "ID"));
            table.AddColumn(new rrTableColumn("AccountNumber", "Account Number", rrTableColumnType.vString)).AddRelation("AccountNumber", new rrTableRelation("CT", "ID", "ID"));
        }
    }
}
