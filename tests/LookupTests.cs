/*
 * Checks the static Select of the lookup data objects (department, category, item tax, tax,
 * tender, store, quantity discount and item message) against rows inserted with raw SQL. Each
 * Select takes a scope, an optional rrTableQuery, an ID and a last argument passed as null. An ID
 * of 0 or -1 returns every row, and a positive ID returns just that row. The tests inspect the
 * Records array of the returned list.
 */
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    /// <summary>
    /// One Database serves the whole class. Tables filled here without deleting first (Category,
    /// ItemTax, Tax, Tender, Store, QuantityDiscount, ItemMessage) count on no other test in the
    /// class writing to them.
    /// </summary>
    public class LookupTests : IClassFixture<Database>
    {
        private readonly Database db;

        public LookupTests(Database db)
        {
            this.db = db;
        }

        [Fact]
        public void DepartmentSelectReadsOneOrAll()
        {
            // Cleared first so the all-rows read sees exactly D1 and D2.
            db.Execute("DELETE FROM Department");
            int a = db.Insert("INSERT INTO Department (Code, Name, HQID) VALUES ('D1', 'Food', 7)");
            db.Insert("INSERT INTO Department (Code, Name) VALUES ('D2', 'Toys')");
            using (var scope = db.Scope())
            {
                // Rows come back in insertion order. D2 is inserted without an HQID.
                Assert.Equal(new[] { "D1", "D2" }, doDepartment.Select(scope, null, 0, null).Records.Select(r => r.Code));
                dorDepartment d = doDepartment.Select(scope, null, a, null).Records.Single();
                Assert.Equal(new object[] { a, "D1", "Food", 7 }, new object[] { d.ID, d.Code, d.Name, d.HQID });
                // TimeStamp is read into each record; the test only checks that it is present.
                Assert.NotNull(d.TimeStamp);
            }
        }

        [Fact]
        public void CategorySelectReadsOneOrAll()
        {
            db.Insert("INSERT INTO Category (Code, Name) VALUES ('C1', 'Bread')");
            int b = db.Insert("INSERT INTO Category (Code, Name, DepartmentID, HQID) VALUES ('C2', 'Milk', 4, 2)");
            using (var scope = db.Scope())
            {
                // -1 reads every row, just like 0.
                Assert.Equal(2, doCategory.Select(scope, null, -1, null).Records.Length);
                dorCategory c = doCategory.Select(scope, null, b, null).Records.Single();
                Assert.Equal(new object[] { "C2", "Milk", 4, 2 }, new object[] { c.Code, c.Name, c.DepartmentID, c.HQID });
                Assert.NotNull(c.TimeStamp);
            }
        }

        [Fact]
        public void ItemTaxAndTaxSelectReadOneOrAll()
        {
            int it = db.Insert("INSERT INTO ItemTax (Code, Description, HQID) VALUES ('IT', 'Item tax', 3)");
            db.Insert("INSERT INTO Tax (Code, Description) VALUES ('T1', 'State')");
            int t = db.Insert("INSERT INTO Tax (Code, Description, HQID) VALUES ('T2', 'City', 5)");
            using (var scope = db.Scope())
            {
                // Only one item tax exists, so the all-rows read returns exactly that one.
                dorItemTax i = doItemTax.Select(scope, null, 0, null).Records.Single();
                Assert.Equal(new object[] { it, "IT", "Item tax", 3 }, new object[] { i.ID, i.Code, i.Description, i.HQID });
                Assert.Equal(new[] { "T1", "T2" }, doTax.Select(scope, null, 0, null).Records.Select(r => r.Code));
                dorTax tax = doTax.Select(scope, null, t, null).Records.Single();
                Assert.Equal(new object[] { "T2", "City", 5 }, new object[] { tax.Code, tax.Description, tax.HQID });
                Assert.NotNull(tax.TimeStamp);
            }
        }

        [Fact]
        public void TenderSelectMapsDetailTypeUnknownWhenOutOfRange()
        {
            // AdditionalDetailType maps to TenderType: 3 becomes CreditCard, and 42, outside the
            // known values, becomes Unknown rather than failing.
            int cc = db.Insert("INSERT INTO Tender (Code, Description, AdditionalDetailType) VALUES ('CC', 'Visa', 3)");
            db.Insert("INSERT INTO Tender (Code, Description, AdditionalDetailType) VALUES ('ZZ', 'Odd', 42)");
            using (var scope = db.Scope())
            {
                Assert.Equal(new[] { TenderType.CreditCard, TenderType.Unknown },
                    doTender.Select(scope, null, 0, null).Records.Select(r => r.Type));
                dorTender t = doTender.Select(scope, null, cc, null).Records.Single();
                Assert.Equal(new object[] { "CC", "Visa", TenderType.CreditCard }, new object[] { t.Code, t.Name, t.Type });
            }
        }

        [Fact]
        public void StoreSelectReadsAddress()
        {
            // The address columns are gathered into the record's Address object. PhoneNumber and
            // FaxNumber become Phone and Fax, and StoreCode becomes Code.
            int s = db.Insert("INSERT INTO Store (StoreCode, Name, Region, Address1, City, Zip, PhoneNumber, FaxNumber) "
                + "VALUES ('S1', 'Main', 'North', '1 Road', 'Town', '123', '555', '556')");
            db.Insert("INSERT INTO Store (StoreCode, Name) VALUES ('S2', 'Second')");
            using (var scope = db.Scope())
            {
                Assert.Equal(new[] { "S1", "S2" }, doStore.Select(scope, null, 0, null).Records.Select(r => r.Code));
                dorStore d = doStore.Select(scope, null, s, null).Records.Single();
                Assert.Equal(new[] { "S1", "Main", "North", "1 Road", "Town", "123", "555", "556" },
                    new[] { d.Code, d.Name, d.Region, d.Address.Address1, d.Address.City, d.Address.Zip, d.Address.Phone, d.Address.Fax });
            }
        }

        [Fact]
        public void QuantityDiscountSelectOnlyTypedDiscounts()
        {
            // Type 0 discounts are left out of Select, so only the Type 1 one is listed, with its
            // HQID.
            int none = db.Insert("INSERT INTO QuantityDiscount (Description, Type) VALUES ('None', 0)");
            int buy = db.Insert("INSERT INTO QuantityDiscount (Description, Type, HQID) VALUES ('Buy 2', 1, 9)");
            using (var scope = db.Scope())
            {
                dorQuantityDiscount q = doQuantityDiscount.Select(scope, null, 0, null).Records.Single();
                Assert.Equal(new object[] { buy, "Buy 2", 9 }, new object[] { q.ID, q.Description, q.HQID });
                Assert.Equal(buy, doQuantityDiscount.Select(scope, null, buy, null).Records.Single().ID);
                // Asking for the Type 0 ID by number gives an empty list, not null.
                Assert.Empty(doQuantityDiscount.Select(scope, null, none, null).Records);
            }
        }

        [Fact]
        public void ItemMessageSelectAndGet()
        {
            int m = db.Insert("INSERT INTO ItemMessage (Title, Message, AgeLimit, HQID) VALUES ('Age', 'Check ID', 18, 1)");
            db.Insert("INSERT INTO ItemMessage (Title, Message) VALUES ('Note', 'Fragile')");
            // Get here is an instance method that takes only a scope and an ID, with no product
            // number.
            var o = new doItemMessage();
            using (var scope = db.Scope())
            {
                Assert.Equal(new[] { "Age", "Note" }, doItemMessage.Select(scope, null, 0, null).Records.Select(r => r.Title));
                // AgeLimit is read as a short.
                Assert.Equal((short)18, doItemMessage.Select(scope, null, m, null).Records.Single().AgeLimit);
                dorItemMessage g = o.Get(scope, m);
                Assert.Equal(new object[] { "Age", "Check ID", (short)18, 1 }, new object[] { g.Title, g.Message, g.AgeLimit, g.HQID });
                Assert.NotNull(g.TimeStamp);
            }
            // In a fresh scope, an ID with no row gives null.
            using (var scope = db.Scope())
                Assert.Null(o.Get(scope, m + 100));
        }

        [Fact]
        public void SelectNarrowsByQueryMaxRecordsAndSortOrder()
        {
            db.Execute("DELETE FROM Department");
            db.Insert("INSERT INTO Department (Code, Name) VALUES ('A', 'x')");
            db.Insert("INSERT INTO Department (Code, Name) VALUES ('B', 'y')");
            db.Insert("INSERT INTO Department (Code, Name) VALUES ('C', 'z')");
            using (var scope = db.Scope())
            {
                // MaxRecords keeps 2 rows, and SortOrder orders by code descending through the A
                // alias, so C and B come back.
                var query = new rrTableQuery(doDepartment.TABLE_NAME, "ID", "Code") { MaxRecords = 2, SortOrder = new[] { "A.Code DESC" } };
                Assert.Equal(new[] { "C", "B" }, doDepartment.Select(scope, query, 0, null).Records.Select(r => r.Code));
            }
        }
    }
}
