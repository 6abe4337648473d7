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
    public static class tsTokenListBase
    {
        public static rrTable Build()
        {
            // The last constructor argument is RECID, not ID as in most tables here.
            rrTable t = new rrTable("PSAUTHTRANSACTION", rhTokenList.TableName , "ID", "RECID");
            Build(t);
            return t;
        }

        /// <summary>
        /// Column names are upper case, unlike the other tables; keep them as written since they
        /// are passed unchanged.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("STORE", rhTokenList.Field.Store, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("TERMINAL", rhTokenList.Field.Terminal, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("AUTHTRANSDATE", rhTokenList.Field.TranDate, rrTableColumnType.vDateTime));
            table.AddColumn(new rrTableColumn("CARDREFERENCE", rhTokenList.Field.CardNumber, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("SECURECARDDATA", rhTokenList.Field.SecureCardData, rrTableColumnType.vString));
            table.AddColumn(new rrTableColumn("CARDTYPEID", rhTokenList.Field.CardTypeId, rrTableColumnType.vString));

            table.AddColumn(new rrTableColumn("PROFILEID", rhTokenList.Field.ProfileID, rrTableColumnType.vInt)); // Hidden field, no translation
            // The relation names the Customer table and its AccountNumber column, both set in
            // tsCustomerBase; renaming either there breaks this link.
            table.AddColumn(new rrTableColumn("CUSTACCOUNT", rhTokenList.Field.AccountNumber, rrTableColumnType.vString)).AddRelation("ACCOUNTNO", new rrTableRelation("Customer", "CUSTACCOUNT", "AccountNumber"));
        }
    }
}
