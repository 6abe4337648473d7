/*
 * Tests doReceiptReprint, which lists and reads RRMPS_AccountHistory rows joined to the customer
 * of their transaction, order or payment, and turns numeric type and mode codes into names.
 * Sources seeds customers and sources with fixed IDs, and History adds history rows. Each test
 * reads these through a scope with product 0 or 1, and the two products resolve the same number to
 * different customers. Receipt compression, DecompressString's packed format and the
 * tsReceiptReprintBase grid are checked too.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class ReceiptReprintTests : IClassFixture<Database>
    {
        private readonly Database db;

        public ReceiptReprintTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Every row gets the same tip, token, device, receipt text and LastUpdated.
        /// ReceiptCopyType is stored padded with spaces and comes back trimmed.
        /// </summary>
        private int History(int tranNo, int rmsType, int type, int mode, decimal amount, byte[] signature = null)
        {
            return db.Insert("INSERT INTO RRMPS_AccountHistory (TransactionNumber, RMSTranType, TransactionType, TranMode, Amount, TipAmount, TokenID, DeviceType, ReceiptText, ReceiptCopyType, SignatureData, LastUpdated) " +
                "VALUES (@n, @r, @t, @m, @a, 1.5, 77, 2, 'RECEIPT', 'Copy   ', @s, '20240203 04:05:06')",
                "@n", tranNo, "@r", rmsType, "@t", type, "@m", mode, "@a", amount, "@s", signature);
        }

        private static rrTableQuery Query()
        {
            return new rrTableQuery(doReceiptReprint.TABLE_NAME);
        }

        /// <summary>
        /// Ann is the customer of transaction number 30, Bob of transaction ID 30; order 20 is
        /// Ann's and payment 10 is Bob's.
        /// </summary>
        private void Sources()
        {
            // Clears the history and all source tables so the fixed IDs can be inserted again in
            // each test.
            db.Execute("DELETE FROM RRMPS_AccountHistory; DELETE FROM [Transaction]; DELETE FROM [Order]; DELETE FROM Payment; DELETE FROM Customer");
            int ann = db.Insert("INSERT INTO Customer (FirstName, LastName) VALUES ('Ann', 'Lee')");
            int bob = db.Insert("INSERT INTO Customer (FirstName, LastName) VALUES ('Bob', 'Ray')");
            // IDENTITY_INSERT lets explicit IDs be inserted. Only one table can have it on at a
            // time, so each table is switched off before the next.
            db.Execute("SET IDENTITY_INSERT [Transaction] ON; INSERT INTO [Transaction] (ID, TransactionNumber, CustomerID) VALUES (30, 0, @b), (31, 30, @a); SET IDENTITY_INSERT [Transaction] OFF; " +
                "SET IDENTITY_INSERT [Order] ON; INSERT INTO [Order] (ID, CustomerID) VALUES (20, @a); SET IDENTITY_INSERT [Order] OFF; " +
                "SET IDENTITY_INSERT Payment ON; INSERT INTO Payment (ID, CustomerID) VALUES (10, @b); SET IDENTITY_INSERT Payment OFF", "@a", ann, "@b", bob);
        }

        [Fact]
        public void SelectListsHistoryWithCustomersNewestFirst()
        {
            Sources();
            // RMSTranType 0, 1 and 5 link to a transaction, an order and a payment, whose numbers
            // 30, 20 and 10 resolve to Ann, Ann and Bob.
            int sale = History(30, 0, 1, 0, 25m, new byte[] { 1 });
            History(20, 1, 0, 1, 10m);
            History(10, 5, 20, 9, 4m);
            using (SqlDatabaseScope scope = db.Scope())
            {
                dorReceiptReprintBase[] rows = doReceiptReprint.Select(scope, Query(), 0, null, 0).Records;
                // Rows come in descending transaction number even though the 30 row was inserted
                // first.
                Assert.Equal(new[] { 30, 20, 10 }, rows.Select(r => r.TransactionNumber));
                Assert.Equal(new[] { "Ann Lee", "Ann Lee", "Bob Ray" }, rows.Select(r => r.Customer));
                // Under product 1, number 30 matches transaction ID 30, so the customer is Bob.
                Assert.Equal("Bob Ray", doReceiptReprint.Select(scope, Query(), 0, null, 1).Records[0].Customer);
                dorReceiptReprintBase r0 = rows[0];
                Assert.Equal(sale, r0.ID);
                // Mode 0 reads as Return and negates the amount, so 25 becomes -25. Type 1 reads
                // as Credit and also comes back as TranCode. A non-null signature gives Yes.
                Assert.Equal(-25m, r0.Amount);
                Assert.Equal("Return", r0.TransactionMode);
                Assert.Equal("Credit", r0.TransactionType);
                Assert.Equal((short)1, r0.TranCode);
                Assert.Equal("Yes", r0.SignExist);
                Assert.Equal("Copy", r0.ReceiptCopyType);
                Assert.Equal(new DateTime(2024, 2, 3, 4, 5, 6), r0.LastUpdated);
                Assert.Equal(new[] { "Debit", "Sale", "No", "Ann" }, new[] { rows[1].TransactionType, rows[1].TransactionMode, rows[1].SignExist, rows[1].FirstName });
                Assert.Equal(new[] { "StoreAccount", "VoidReload", "Ray" }, new[] { rows[2].TransactionType, rows[2].TransactionMode, rows[2].LastName });
                // Mode 9 (VoidReload) negates as well: 4 becomes -4.
                Assert.Equal(-4m, rows[2].Amount);
            }
        }

        [Fact]
        public void GetReadsOneRowForTheProduct()
        {
            Sources();
            int id = History(30, 0, 2, 3, 8m);
            using (SqlDatabaseScope scope = db.Scope())
            {
                // Get reads the full record and adds receipt text, tip, token and device type.
                // Mode 3 is VoidSale, so 8 becomes -8.
                dorReceiptReprint r = new doReceiptReprint().Get(scope, id, 0);
                Assert.Equal(id, r.ID);
                Assert.Equal("Ann Lee", r.Customer);
                Assert.Equal(-8m, r.Amount);
                Assert.Equal("VoidSale", r.TransactionMode);
                Assert.Equal("PrePaid", r.TransactionType);
                Assert.Equal("RECEIPT", r.ReceiptText);
                Assert.Equal(1.5m, r.TipAmount);
                Assert.Equal(77, r.TokenID);
                Assert.Equal((short)2, r.DeviceType);
                doReceiptReprint dao = new doReceiptReprint();
                Assert.Equal("Bob Ray", dao.Get(scope, id, 1).Customer);
                // An ID with no row gives null.
                Assert.Null(dao.Get(scope, id + 1000, 1));
            }
        }

        [Fact]
        public void SelectFiltersBalanceAndCardLookupRowsByProduct()
        {
            Sources();
            // Under product 0 only two RMSTranType 3 rows are listed: type 12 with mode 0, shown
            // as Balance, and type 99 with mode 8, shown as CardLookup with an empty mode. The
            // number-0 row and type 12 with mode 8 are left out. These rows have no customer, so
            // Customer is empty.
            History(0, 0, 0, 0, 1m);
            History(50, 3, 12, 8, 1m);
            int balance = History(40, 3, 12, 0, 1m);
            int lookup = History(30, 3, 99, 8, 1m);
            using (SqlDatabaseScope scope = db.Scope())
            {
                dorReceiptReprintBase[] rows = doReceiptReprint.Select(scope, Query(), 0, null, 0).Records;
                Assert.Equal(new[] { balance, lookup }, rows.Select(r => r.ID));
                Assert.Equal(new[] { "Balance", "", "CardLookup", "" }, new[] { rows[0].TransactionMode, rows[1].TransactionMode, rows[1].TransactionType, rows[1].Customer });
                // Product 1 lists none of these rows, and a null query yields null.
                Assert.Empty(doReceiptReprint.Select(scope, Query(), 0, null, 1).Records);
                Assert.Null(doReceiptReprint.Select(scope, null, 0, null, 1));
            }
        }

        [Fact]
        public void SelectReadsAPageAndCountsThePages()
        {
            Sources();
            History(10, 5, 0, 0, 1m);
            History(20, 1, 0, 0, 2m);
            int single = History(30, 0, 0, 0, 3m);
            using (SqlDatabaseScope scope = db.Scope())
            {
                rrTableQuery query = Query();
                // With a page size of 2, product 1 returns the first two of three rows and reports
                // 2 pages and 3 records. Passing an ID returns only that row.
                query.MaxRecords = 2;
                dolRecord<dorReceiptReprintBase> page = doReceiptReprint.Select(scope, query, 0, null, 1);
                Assert.Equal(new[] { 30, 20 }, page.Records.Select(r => r.TransactionNumber));
                Assert.Equal(new[] { 2, 3 }, new[] { page.PageCount, page.RecordCount });
                Assert.Equal("Bob Ray", Assert.Single(doReceiptReprint.Select(scope, query, single, null, 1).Records).Customer);
            }
        }

        [Fact]
        public void GetReceiptDataStoresTheReceiptCompressed()
        {
            Sources();
            int id = History(30, 0, 0, 0, 3m);
            using (SqlDatabaseScope scope = db.Scope())
            {
                var o = new doReceiptReprint();
                // ID 0 matches no row, so the result is null.
                Assert.Null(o.GetReceiptData(scope, 0, 0));
                Assert.Equal(id, o.GetReceiptData(scope, id, 0).ID);
                // The receipt is stored as ASCII gzip in ReceiptCompressed, and the query only
                // finds the row if Compressed was set to 1.
                byte[] stored = (byte[])db.Execute("SELECT ReceiptCompressed FROM RRMPS_AccountHistory WHERE ID = @id AND Compressed = 1", "@id", id);
                using (var text = new StreamReader(new GZipStream(new MemoryStream(stored), CompressionMode.Decompress), Encoding.ASCII))
                    Assert.Equal("RECEIPT", text.ReadToEnd());
                // Get on the same instance still reads the whole record.
                Assert.Equal("Ann Lee", o.Get(scope, id, 0).Customer);
            }
        }

        /// <summary>
        /// Builds the input DecompressString expects: the UTF-8 byte length as a 4-byte
        /// BitConverter prefix, then the gzip data, all encoded as Base64.
        /// </summary>
        private static string Packed(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            MemoryStream packed = new MemoryStream();
            packed.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            // leaveOpen keeps packed usable after the gzip stream is disposed, and the dispose
            // must come before ToArray so the gzip trailer is flushed.
            using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress, true))
                zip.Write(bytes, 0, bytes.Length);
            return Convert.ToBase64String(packed.ToArray());
        }

        [Fact]
        public void DecompressStringReadsLengthPrefixedGzip()
        {
            // The euro sign and the dash take several UTF-8 bytes each, so the prefix counts
            // bytes, not characters.
            Assert.Equal("Total 12,50 € — thank you", doReceiptReprint.DecompressString(Packed("Total 12,50 € — thank you")));
        }

        [Fact]
        public void DecompressStringReadsALongReceiptWhole()
        {
            // Builds a repeatable 3000-line receipt. The next assert ensures its packed form runs
            // past three 8192-character blocks, so the round trip covers data far larger than one
            // buffer.
            string text = string.Concat(Enumerable.Range(0, 3000).Select(i => "Item " + (i * 7919 % 100003) + " x " + (i % 9 + 1) + " " + (i * 37 % 10007) / 100m + "\r\n"));
            Assert.True(Packed(text).Length > 3 * 8192);
            Assert.Equal(text, doReceiptReprint.DecompressString(Packed(text)));
        }

        [Fact]
        public void BuildDescribesTheReprintGrid()
        {
            rrTable t = tsReceiptReprintBase.Build();
            Assert.Equal("RRMPS_AccountHistory", t.Name);
            Assert.Equal("Receipt Reprint", t.Caption);
            // The option lists of columns 2 and 3 are semicolon-separated, and the checks pick
            // entries by position.
            Assert.Equal("StoreAccount", t.Columns[2].Options.Split(';')[9]);
            Assert.Equal("AccountPayment", t.Columns[3].Options.Split(';')[36]);
        }
    }
}
