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
    public static class tsReceiptReprintBase
    {
        public static rrTable Build()
        {
            rrTable t = new rrTable("RRMPS_AccountHistory", rhReceiptReprint.TableName , "ID", "ID");
            Build(t);
            return t;
        }

        /// <summary>
        /// Captions here are literal English strings, not rh field references, so they do not
        /// follow changes made in rhReceiptReprint.
        /// </summary>
        public static void Build(rrTable table)
        {
            table.AddColumn(new rrTableColumn("TransactionNumber", "Transaction No", rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("LastUpdated", "Transaction Date", rrTableColumnType.vDate));
            // Split on ';' this list has ten entries. The empty ninth entry holds its place, so
            // StoreAccount sits at zero-based index 9, not 8.
            table.AddColumn(new rrTableColumn("TranMode", "Transaction Type", rrTableColumnType.vOption, 0, "Credit;Debit;EBT;PrePaid;Loyalty;CheckAuth;ECheck;Unknown;;StoreAccount"));
            // 37 entries, Sale at zero-based index 0 and AccountPayment at 36. Inserting one in
            // the middle moves every later entry to a new index.
            table.AddColumn(new rrTableColumn("TransactionType", "Transaction Mode", rrTableColumnType.vOption, 0, "Sale;Return;VoidSale;VoidSaleByRecordNo;VoidReturn;VoidReturnByRecordNo;AuthOnly;PreAuth;VoiceAuth;PreAuthCapture;Adjust;AdjustByRecordNo;Balance ;Voucher;VoucherReturn;FSASale;ReverseFSASale;Issue;VoidIssue;Reload;VoidReload;NonNSFSale;CashOut;Add;Substract;VoidAdd;VoidSubstract;BatchSummary;ItemDetail;BatchClear;BatchClose;Unknown;SaleByRecordNo;ReturnByRecordNo;PreAuthByRecordNo;PreAuthCaptureByRecordNo;AccountPayment"));
            // ID is both the key given to the constructor and a visible column captioned Invoice
            // No.
            table.AddColumn(new rrTableColumn("ID", "Invoice No", rrTableColumnType.vInt));
            table.AddColumn(new rrTableColumn("Amount", "Amount", rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("TipAmount", "Tip Amount", rrTableColumnType.vMoney));
            table.AddColumn(new rrTableColumn("TokenID", "Token ID", rrTableColumnType.vInt));
        }
    }
}
