/*
 * Exercises the receivable data objects against the Database class fixture, which xUnit shares
 * across the whole class. Each test seeds rows through Add, opens a db.Scope and reads them back
 * through doAccountReceivable.Select. It then compares the results with raw SQL, so rows left by
 * other tests never break the expected counts. Select is checked for paging, single-ID reads,
 * filtered reads and rejecting a query on another table. Modify is checked to write only the
 * balance, and the history object's Insert to fill the new ID.
 */
using System;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class AccountReceivableTests : IClassFixture<Database>
    {
        private readonly Database db;

        public AccountReceivableTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Seeds a receivable for store 1 with fixed dates and transaction number 77, starts
        /// Balance equal to OriginalAmount, and returns the new row ID that db.Insert gives back.
        /// </summary>
        private int Add(int customer, decimal amount, int type)
        {
            return db.Insert("INSERT INTO AccountReceivable (StoreID, CustomerID, Date, DueDate, OriginalAmount, TransactionNumber, Type, Balance) "
                + "VALUES (1, @c, '2024-05-01', '2024-06-01', @a, 77, @t, @a)", "@c", customer, "@a", amount, "@t", type);
        }

        [Fact]
        public void SelectPagesTheReceivablesOfTheirOwnTableOnly()
        {
            Add(10, 5m, 0);
            // The second and third IDs are kept because a two-row page sorted by ID descending
            // must hold exactly these two newest rows.
            int second = Add(10, 6m, 1), third = Add(10, 7m, 2);
            using (var scope = db.Scope())
            {
                // The sort uses alias A, the alias Select gives the receivable table; MaxRecords 2
                // makes each page two rows long.
                var query = new rrTableQuery(doAccountReceivable.TABLE_NAME) { MaxRecords = 2, SortOrder = new[] { "A.ID DESC" } };
                dolRecord<dorAccountReceivable> list = doAccountReceivable.Select(scope, query, 0, null);
                Assert.Equal(new[] { third, second }, list.Records.Select(r => r.ID));
                int total = (int)db.Execute("SELECT COUNT(*) FROM AccountReceivable");
                // RecordCount is the whole table and PageCount rounds up: with 5 rows at 2 per
                // page, (5 + 1) / 2 gives 3.
                Assert.Equal(new object[] { total, (total + 1) / 2 }, new object[] { list.RecordCount, list.PageCount });
                dorAccountReceivable r = list.Records[0];
                // The row stored with Type 2 reads back as AccountReceivableType.DebitCredit, and
                // TimeStamp comes back 8 bytes long.
                Assert.Equal(new object[] { 1, 10, new DateTime(2024, 5, 1), new DateTime(2024, 6, 1), 7m, 77, AccountReceivableType.DebitCredit, 7m, 8 },
                    new object[] { r.StoreID, r.CustomerID, r.Date, r.DueDate, r.OriginalAmount, r.TransactionNumber, r.Type, r.Balance, r.TimeStamp.Length });
                // A non-zero ID with a null query reads just that row.
                Assert.Equal(new[] { second }, doAccountReceivable.Select(scope, null, second, null).Records.Select(x => x.ID));
                // A query naming a table other than the receivable table is rejected with
                // ArgumentException in both the paged and the array overloads.
                Assert.Throws<ArgumentException>(() => doAccountReceivable.Select(scope, new rrTableQuery("Customer"), 0, null));
                Assert.Throws<ArgumentException>(() => doAccountReceivable.Select(scope, new rrTableQuery("Customer")));
            }
        }

        [Fact]
        public void SelectReadsAllOrTheFilteredReceivables()
        {
            Add(21, 1m, 0);
            // The row stored with Type 9 is expected to read back as
            // AccountReceivableType.Transaction.
            int b = Add(22, 2m, 9), c = Add(22, 3m, 1);
            using (var scope = db.Scope())
            {
                // With a null query the array overload reads every row, matching a raw COUNT(*).
                Assert.Equal((int)db.Execute("SELECT COUNT(*) FROM AccountReceivable"), doAccountReceivable.Select(scope, null).Length);
                var query = new rrTableQuery(doAccountReceivable.TABLE_NAME) { SortOrder = new[] { "A.ID DESC" } };
                // The where clause and its SqlParamValue narrow the read to customer 22, returned
                // in the query's sort order.
                dorAccountReceivable[] list = doAccountReceivable.Select(scope, query, "A.CustomerID = @c", new SqlParamValue("@c", 22));
                Assert.Equal(new[] { c, b }, list.Select(r => r.ID));
                Assert.Equal(AccountReceivableType.Transaction, list[1].Type);
            }
        }

        [Fact]
        public void ModifyWritesOnlyTheBalance()
        {
            int id = Add(30, 50m, 0);
            using (var scope = db.Scope())
            {
                dorAccountReceivable r = doAccountReceivable.Select(scope, null, id, null).Records.Single();
                // Only Balance is expected to reach the table; the changes to OriginalAmount and
                // CustomerID must be dropped by Modify.
                r.Balance = 12.34m;
                r.OriginalAmount = 99m;
                r.CustomerID = 31;
                // RecState is set to Modified before Modify, and Modify leaves it Unchanged.
                r.RecState = DataRecState.Modified;
                var o = new doAccountReceivable();
                o.Modify(scope, r);
                Assert.Equal(DataRecState.Unchanged, r.RecState);
                r = doAccountReceivable.Select(scope, null, id, null).Records.Single();
                Assert.Equal(new object[] { 12.34m, 50m, 30 }, new object[] { r.Balance, r.OriginalAmount, r.CustomerID });
                // No RecState is set on the freshly selected record, yet the second Modify still
                // writes the new balance.
                r.Balance = 1m;
                o.Modify(scope, r);
                Assert.Equal(1m, db.Execute("SELECT Balance FROM AccountReceivable WHERE ID = @id", "@id", id));
            }
        }

        [Fact]
        public void HistoryInsertGivesTheNewID()
        {
            using (var scope = db.Scope())
            {
                var o = new doAccountReceivableHistory();
                // Every column but Comment is set; the unset Comment is expected to be stored as
                // an empty string.
                var h = new dorAccountReceivableHistory { StoreID = 1, AccountReceivableID = 5, BatchNumber = 3, Amount = 9.99m, PaymentID = 4,
                    CashierID = 2, Date = new DateTime(2024, 7, 1, 10, 30, 0), HistoryType = AccountReceivableHistoryType.Refund, TransferArID = 6,
                    ReasonCodeID = 7, RemoteStoreID = 8, RemotePaymentID = 11, RecState = DataRecState.New };
                o.Insert(scope, h);
                int first = h.ID;
                // Insert writes the generated ID back into h and resets RecState to Unchanged;
                // that ID must be the table's highest.
                Assert.Equal(new object[] { DataRecState.Unchanged, first }, new object[] { h.RecState, db.Execute("SELECT MAX(ID) FROM AccountReceivableHistory") });
                // The Refund history type is expected in the column as 4, and the date must match
                // to the second.
                Assert.Equal(1, db.Execute("SELECT COUNT(*) FROM AccountReceivableHistory WHERE ID = @id AND StoreID = 1 AND AccountReceivableID = 5 "
                    + "AND BatchNumber = 3 AND Amount = 9.99 AND PaymentID = 4 AND Comment = '' AND CashierID = 2 AND Date = CAST('2024-07-01T10:30:00' AS datetime) "
                    + "AND HistoryType = 4 AND TransferArID = 6 AND ReasonCodeID = 7 AND RemoteStoreID = 8 AND RemotePaymentID = 11", "@id", first));
                h.Comment = "second";
                // Inserting the same record again, now Unchanged, adds a second row with the next
                // identity value.
                o.Insert(scope, h);
                Assert.Equal(new object[] { first + 1, "second" },
                    new object[] { h.ID, db.Execute("SELECT Comment FROM AccountReceivableHistory WHERE ID = @id", "@id", h.ID) });
            }
        }
    }
}
