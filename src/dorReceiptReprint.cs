/*
 * Serializable records for receipt-reprint rows that doReceiptReprint.Load fills from
 * RRMPS_AccountHistory and its joined customer names. dorReceiptReprint adds nothing to the base,
 * and doaReceiptReprint wraps one record through doaBase.
 */
using MELDADEX.APP.DB;
using System;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class dorReceiptReprintBase : dorBase
    {
        /// <summary>
        /// Load does not set this, so records from Select and Get leave it null.
        /// </summary>
        public string AccountNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int TransactionNumber { get; set; }
        /// <summary>
        /// Holds the raw TransactionType code, while TransactionMode holds its label.
        /// </summary>
        public short TranCode { get; set; }
        /// <summary>
        /// Holds the raw TranMode code, while TransactionType holds its label.
        /// </summary>
        public short TranType { get; set; }
        public string TransactionType { get; set; }
        public string TransactionMode { get; set; }
        public string ReceiptText { get; set; }
        public DateTime LastUpdated { get; set; }
        /// <summary>
        /// Load does not set this either.
        /// </summary>
        public string OPOSName { get; set; }
        public int TokenID { get; set; }
        public byte[] SignatureData { get; set; }
        public short DeviceType { get; set; }
        public string SignExist { get; set; }
        /// <summary>
        /// Negative for the return and void types that the select negates.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal TipAmount { get; set; }
        public decimal CashBack { get; set; }
        public string Customer { get; set; }
        /// <summary>
        /// Filled from the Receiptcompressed column written by UpdateReceiptData.
        /// </summary>
        public byte[] Receiptcompressed { get; set; }
        public string ReceiptCopyType { get; set; }
    }

    [Serializable]
    public class dorReceiptReprint : dorReceiptReprintBase
    {
        public dorReceiptReprint() { }
    }

    [Serializable]
    public class doaReceiptReprint : doaBase<dorReceiptReprint>
    {
        public doaReceiptReprint(dorReceiptReprint dor)
            : base(dor)
        { }
    }
}
