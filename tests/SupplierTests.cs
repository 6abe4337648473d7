/*
 * Integration tests for supplier data. doSupplier pages suppliers and reads them with their
 * address, doSupplierList reads, inserts and updates supplier-item entries, and tsSupplierBase
 * describes the supplier grid. Rows are seeded through the shared Database fixture with fixed
 * field values, so each read can be compared field by field. The concurrency test walks one entry
 * through a stale time stamp, an update that passes false as its last argument, and a row deleted
 * underneath it, showing when Update throws DBConcurrencyException.
 */
using System.Data;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class SupplierTests : IClassFixture<Database>
    {
        private readonly Database db;

        public SupplierTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Inserts a supplier with the given code and fixed other fields (HQID 2, CurrencyID 3) and
        /// returns its ID.
        /// </summary>
        private int Supplier(string code)
            => db.Insert("INSERT INTO Supplier (HQID, Code, SupplierName, ContactName, CurrencyID, Address1, Address2, City, State, Zip, Country, PhoneNumber, FaxNumber, EmailAddress) "
                + "VALUES (2, @c, 'Acme', 'Jo', 3, 'A1', 'A2', 'Town', 'ST', '12345', 'CA', '555', '556', 'a@b.c')", "@c", code);

        /// <summary>
        /// Inserts a supplier-item entry whose reorder number is R followed by the item, so item 10
        /// gives "R10". The entry has pack 6, minimum 2.5, cost 1.75 and tax 0.08.
        /// </summary>
        private int Entry(int item, int supplier)
            => db.Insert("INSERT INTO SupplierList (ItemID, SupplierID, ReorderNumber, MasterPackQuantity, MinimumOrder, Cost, TaxRate) "
                + "VALUES (@i, @s, 'R' + CAST(@i AS nvarchar(10)), 6, 2.5, 1.75, 0.08)", "@i", item, "@s", supplier);

        [Fact]
        public void SelectPagesByCodeStart()
        {
            // Clears suppliers so that only S1, S2 and T1 exist.
            db.Execute("DELETE FROM Supplier");
            int a = Supplier("S1");
            Supplier("S2");
            Supplier("T1");
            using (var scope = db.Scope())
            {
                var query = new rrTableQuery(doSupplier.TABLE_NAME, "ID", "Code") { MaxRecords = 1 };
                // With one record per page, the "S" code start matches S1 and S2, giving 2 records
                // on 2 pages with S1 first.
                dolRecord<dorSupplierBase> page = doSupplier.Select(scope, query, 0, "S");
                Assert.Equal(new object[] { "S1", 2, 2 }, new object[] { page.Records.Single().Code, page.PageCount, page.RecordCount });
                // Asking for a specific ID returns that one record and leaves PageCount and
                // RecordCount at 0.
                page = doSupplier.Select(scope, query, a, null);
                Assert.Equal(new object[] { a, 0, 0 }, new object[] { page.Records.Single().ID, page.PageCount, page.RecordCount });
                // A null query gives null rather than an empty page.
                Assert.Null(doSupplier.Select(scope, null, 0, "S"));
            }
        }

        [Fact]
        public void GetReadsTheSupplierAndItsAddressOrNull()
        {
            int id = Supplier("G1");
            using (var scope = db.Scope())
            {
                var o = new doSupplier();
                dorSupplier d = o.Get(scope, id);
                // Address fields are read into a separate object held by the record.
                var x = d.Address;
                Assert.Equal(new object[] { id, 2, "G1", "Acme", "Jo", 3, "A1", "A2", "Town", "ST", "12345", "CA", "555", "556", "a@b.c" },
                    new object[] { d.ID, d.HQID, d.Code, d.Name, d.Contact, d.CurrencyID, x.Address1, x.Address2, x.City, x.State, x.Zip, x.Country, x.Phone, x.Fax, x.EMail });
                Assert.Null(o.Get(scope, id + 100));
            }
        }

        [Fact]
        public void ListGetReadsByIdOrByItemAndSupplier()
        {
            int a = Entry(10, 1), b = Entry(10, 2);
            using (var scope = db.Scope())
            {
                var o = new doSupplierList();
                dorSupplierList d = o.Get(scope, a);
                // MinimumOrder and TaxRate compare as doubles and Cost as a decimal.
                Assert.Equal(new object[] { 10, 1, "R10", 6, 2.5, 1.75m, 0.08 }, new object[] { d.ItemID, d.SupplierID, d.ReorderNumber, d.MasterPackQuantity, d.MinimumOrder, d.Cost, d.TaxRate });
                Assert.NotNull(d.TimeStamp);
                Assert.Null(o.Get(scope, b + 100));
                // The two-number Get takes the item first and the supplier second, so swapping
                // them as (2, 10) finds nothing.
                Assert.Equal(b, o.Get(scope, 10, 2).ID);
                Assert.Null(o.Get(scope, 2, 10));
            }
        }

        [Fact]
        public void ListUpdateInsertsAndModifies()
        {
            using (var scope = db.Scope())
            {
                var o = new doSupplierList();
                var d = new dorSupplierList { ItemID = 20, SupplierID = 5, ReorderNumber = "X", MasterPackQuantity = 12, MinimumOrder = 3, Cost = 2.5m, TaxRate = 0.1, RecState = DataRecState.New };
                // Update with a New record inserts it, sets its ID and time stamp, and marks it
                // Unchanged.
                o.Update(scope, d, true);
                Assert.Equal(DataRecState.Unchanged, d.RecState);
                dorSupplierList read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { 20, 5, "X", 12, 3.0, 2.5m, 0.1, d.TimeStamp }, new object[] { read.ItemID, read.SupplierID, read.ReorderNumber, read.MasterPackQuantity, read.MinimumOrder, read.Cost, read.TaxRate, read.TimeStamp });
                // ItemID is changed here but is expected to read back as 20, so this update writes
                // Cost and ReorderNumber but not the item.
                read.ItemID = 99;
                read.Cost = 4m;
                read.ReorderNumber = "Y";
                read.RecState = DataRecState.Modified;
                // Saving with false also marks the record Unchanged and gives it a new time stamp,
                // different from the one set at insert.
                o.Update(scope, read, false);
                Assert.Equal(DataRecState.Unchanged, read.RecState);
                dorSupplierList again = o.Get(scope, d.ID);
                Assert.Equal(new object[] { 20, 4m, "Y", read.TimeStamp }, new object[] { again.ItemID, again.Cost, again.ReorderNumber, again.TimeStamp });
                Assert.NotEqual(d.TimeStamp, read.TimeStamp);
            }
        }

        [Fact]
        public void ListConcurrencyRefusesAStaleTimeStamp()
        {
            int id = Entry(30, 1);
            using (var scope = db.Scope())
            {
                var o = new doSupplierList();
                // Both copies carry the same time stamp until one of them is saved.
                dorSupplierList mine = o.Get(scope, id), theirs = o.Get(scope, id);
                theirs.Cost = 9m;
                theirs.RecState = DataRecState.Modified;
                // Saving theirs with true changes the stored time stamp, so mine is now stale.
                o.Update(scope, theirs, true);
                mine.Cost = 7m;
                mine.RecState = DataRecState.Modified;
                // The stale save throws, mine stays Modified and the stored cost is still 9.
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, mine, true));
                Assert.Equal(new object[] { DataRecState.Modified, 9m }, new object[] { mine.RecState, o.Get(scope, id).Cost });
                // With false the save goes through despite the stale stamp and refreshes the time
                // stamp of mine, which is why the next save with true succeeds.
                o.Update(scope, mine, false);
                mine.Cost = 8m;
                mine.RecState = DataRecState.Modified;
                o.Update(scope, mine, true);
                Assert.Equal(8m, o.Get(scope, id).Cost);
                // Once the row is deleted, even a save with false throws.
                db.Execute("DELETE FROM SupplierList WHERE ID = @i", "@i", id);
                mine.RecState = DataRecState.Modified;
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, mine, false));
            }
        }

        [Fact]
        public void BuildDescribesTheSupplierGrid()
        {
            rrTable t = tsSupplierBase.Build();
            Assert.Equal(new object[] { "Supplier", "Suppliers", "ID", "Code" }, new object[] { t.Name, t.Caption, t.Key, t.Code });
            // Columns are given as Name:Caption:Type in grid order; Code is the only vText column
            // and LastUpdated the only vDate.
            Assert.Equal("LastUpdated:Last Updated:vDate Code:Code:vText SupplierName:Name:vString ContactName:Contact:vString Address1:Address:vString Address2:Address 2:vString "
                + "City:City:vString State:State:vString Zip:Zip:vString Country:Country:vString PhoneNumber:Phone:vString FaxNumber:Fax:vString EmailAddress:E-mail:vString",
                string.Join(" ", t.Columns.Select(c => c.Name + ":" + c.Caption + ":" + c.Type)));
        }
    }
}
