/*
 * Exercises doItem and tsItemBase against a real database from the Database fixture. Helpers
 * insert raw rows, and each test opens a scope with db.Scope(). It passes that scope to the static
 * Select overloads or to a doItem's Get, GetBase, FillRelation and Update, then compares the
 * results with what raw SQL shows. Every doItem call ends with a product number. Product 0 reads
 * the Inactive column; product 1 reads Active inverted and converts sale and block dates between
 * local and universal time. Tests that count rows delete from Item first.
 */
using System;
using System.Data;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    /// <summary>
    /// xUnit creates one Database for the whole class and hands it to every test through the
    /// constructor, so rows left by one test are still there for the next.
    /// </summary>
    public class ItemTests : IClassFixture<Database>
    {
        private readonly Database db;

        public ItemTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// An item whose Inactive and Active columns are both flag, so a read shows which column it took.
        /// </summary>
        private int Item(string code, int flag = 0)
            => db.Insert("INSERT INTO Item (ItemLookupCode, Description, Price, Inactive, Active, ExtendedDescription, Notes) VALUES (@c, 'D ' + @c, 2.5, @f, @f, 'ext', 'note')",
                "@c", code, "@f", flag);

        /// <summary>
        /// Reads one column straight from the table, bypassing doItem, so a test can see what
        /// Update actually stored. The name is spliced into the SQL text, and only fixed column
        /// names are given here.
        /// </summary>
        private object Column(string name, int id)
            => db.Execute("SELECT " + name + " FROM Item WHERE ID = @i", "@i", id);

        /// <summary>
        /// Queries the Item table keyed on ID, with ItemLookupCode as the code column. max is the
        /// page size, and 0 is passed where a test wants every row.
        /// </summary>
        private static rrTableQuery Query(int max)
            => new rrTableQuery(doItem.TABLE_NAME, "ID", "ItemLookupCode") { MaxRecords = max };

        /// <summary>
        /// An item with a supplier, tag-along and parent item, message and Type-0 quantity discount.
        /// </summary>
        private int Related(out int discount)
        {
            // The tag item is used as both tag-along and parent, so both codes read back as TAG.
            int sup = db.Insert("INSERT INTO Supplier (Code) VALUES ('SUP')"), msg = db.Insert("INSERT INTO ItemMessage (Title) VALUES ('MSG')"), tag = Item("TAG");
            // Type 0 is the discount type that Select with relations and FillRelation report
            // through QuantityDiscountItem.
            discount = db.Insert("INSERT INTO QuantityDiscount (Description, Type) VALUES ('Q', 0)");
            return db.Insert("INSERT INTO Item (ItemLookupCode, SupplierID, TagAlongItem, ParentItem, MessageID, QuantityDiscountID) VALUES ('REL', @s, @t, @t, @m, @q)",
                "@s", sup, "@t", tag, "@m", msg, "@q", discount);
        }

        [Fact]
        public void SelectPagesByLookupCodeStart()
        {
            db.Execute("DELETE FROM Item");
            int a = Item("A1");
            Item("A2");
            Item("B1");
            using (var scope = db.Scope())
            {
                // Page size 1 with code prefix A matches A1 and A2, so the first page holds A1 and
                // reports 2 pages of 2 records.
                dolRecord<dorItemBase> page = doItem.Select(scope, Query(1), 0, "A", 0);
                Assert.Equal(new object[] { "A1", 2, 2 }, new object[] { page.Records.Single().ItemLookupCode, page.PageCount, page.RecordCount });
                // When an ID is passed, that item comes back even though its code does not start
                // with B, and both counts stay 0.
                page = doItem.Select(scope, Query(5), a, "B", 0);
                Assert.Equal(new object[] { a, 0, 0 }, new object[] { page.Records.Single().ID, page.PageCount, page.RecordCount });
                // A null query yields null instead of a page.
                Assert.Null(doItem.Select(scope, null, 0, "A", 0));
            }
        }

        [Fact]
        public void SelectReadsBaseColumnsOfEveryOrOfFilteredItems()
        {
            db.Execute("DELETE FROM Item");
            // Flag 1 sets both columns, so Inactive reading true under product 0 shows the
            // Inactive column was read.
            int a = Item("A1", 1);
            Item("A2");
            using (var scope = db.Scope())
            {
                Assert.Equal(new[] { "A1", "A2" }, doItem.Select(scope, Query(0), 0).Select(r => r.ItemLookupCode));
                // The filter is an SQL fragment on the A alias, with its parameter passed as a
                // SqlParamValue.
                dorItemBase d = doItem.Select(scope, Query(0), 0, "A.ItemLookupCode = @c", new SqlParamValue("@c", "A1")).Single();
                Assert.Equal(new object[] { a, "D A1", 2.5m, true }, new object[] { d.ID, d.Description, d.Price, d.Inactive });
            }
        }

        [Fact]
        public void SelectFullReadsRelationCodesOnlyWhenAsked()
        {
            db.Execute("DELETE FROM Item");
            int rel = Related(out int discount);
            using (var scope = db.Scope())
            {
                // Passing true asks for relation codes. REL comes second and gets SUP, TAG, TAG
                // and MSG. Its Type-0 discount ID moves to QuantityDiscountItem, and
                // QuantityDiscountID becomes -1. TAG has no relations and gets empty strings
                // rather than null.
                dorItem[] items = doItem.Select(scope, Query(0), 0, true);
                Assert.Equal(new object[] { "SUP", "TAG", "TAG", "MSG", discount, -1 },
                    new object[] { items[1].SupplierCode, items[1].TagAlongCode, items[1].ParentCode, items[1].MessageCode, items[1].QuantityDiscountItem, items[1].QuantityDiscountID });
                Assert.Equal(new object[] { "TAG", "", "", "ext", "note" }, new object[] { items[0].ItemLookupCode, items[0].SupplierCode, items[0].TagAlongCode, items[0].ExtendedDescription, items[0].Notes });
                // With false no relation is read: codes stay null, QuantityDiscountID keeps the
                // stored ID and QuantityDiscountItem is 0.
                dorItem d = doItem.Select(scope, Query(0), 0, false, "A.ID = @id", new SqlParamValue("@id", rel)).Single();
                Assert.Equal(new object[] { null, discount, 0 }, new object[] { d.SupplierCode, d.QuantityDiscountID, d.QuantityDiscountItem });
            }
        }

        [Fact]
        public void GetAndGetBaseReadOneItemOrNull()
        {
            int id = Item("GET1");
            using (var scope = db.Scope())
            {
                var o = new doItem();
                // Get also fills the extended columns, and SaleStartDate is null because the row
                // has none. id + 100 is taken to be absent, and both Get and GetBase return null
                // for it.
                dorItem d = o.Get(scope, id, 0);
                Assert.Equal(new object[] { "GET1", "ext", "note", null }, new object[] { d.ItemLookupCode, d.ExtendedDescription, d.Notes, d.SaleStartDate });
                Assert.Null(o.Get(scope, id + 100, 0));
                Assert.Equal("D GET1", o.GetBase(scope, id, 0).Description);
                Assert.Null(o.GetBase(scope, id + 100, 0));
                // GetBase can also look an item up by ItemLookupCode.
                Assert.Equal(id, o.GetBase(scope, "GET1", 0).ID);
                Assert.Null(o.GetBase(scope, "NONE", 0));
            }
        }

        [Fact]
        public void FillRelationAddsTheCodesToARecord()
        {
            int rel = Related(out int discount);
            using (var scope = db.Scope())
            {
                var o = new doItem();
                dorItem d = o.Get(scope, rel, 0);
                // FillRelation adds the same codes and the Type-0 discount marking to a record
                // read without them.
                o.FillRelation(scope, d);
                Assert.Equal(new object[] { "SUP", "TAG", "TAG", "MSG", discount, -1 },
                    new object[] { d.SupplierCode, d.TagAlongCode, d.ParentCode, d.MessageCode, d.QuantityDiscountItem, d.QuantityDiscountID });
                // For an ID that matches no row, the codes stay null and QuantityDiscountID 3 is
                // left untouched.
                d = new dorItem { ID = rel + 100, QuantityDiscountID = 3 };
                o.FillRelation(scope, d);
                Assert.Equal(new object[] { null, 3 }, new object[] { d.SupplierCode, d.QuantityDiscountID });
            }
        }

        [Fact]
        public void UpdateInsertsModifiesAndTests()
        {
            using (var scope = db.Scope())
            {
                var o = new doItem();
                // RecState New makes Update insert. Afterwards the record holds the new ID,
                // LastUpdated equals the passed time and RecState is Unchanged. The same time goes
                // into DateCreated.
                var d = new dorItem { ItemLookupCode = "NEW", Description = "New", Price = 1.25m, Notes = "n", RecState = DataRecState.New };
                DateTime ts = new DateTime(2024, 1, 2, 3, 4, 5, 127);
                o.Update(scope, d, ts, false, false, 0);
                Assert.Equal(new object[] { ts, DataRecState.Unchanged }, new object[] { d.LastUpdated, d.RecState });
                dorItem read = o.Get(scope, d.ID, 0);
                Assert.Equal(new object[] { "NEW", "New", 1.25m, "n", ts, ts }, new object[] { read.ItemLookupCode, read.Description, read.Price, read.Notes, read.LastUpdated, read.DateCreated });

                // Quantity is changed outside doItem. It still reads 4 after the next Update, so
                // Update does not write Quantity, and DateCreated keeps the insert time.
                db.Execute("UPDATE Item SET Quantity = 4 WHERE ID = @i", "@i", d.ID);
                d.Description = "Changed";
                d.Notes = "n2";
                d.RecState = DataRecState.Modified;
                // A fifth argument of true turns on the concurrency check, which passes because
                // d.LastUpdated still matches the row.
                o.Update(scope, d, ts.AddDays(1), false, true, 0);
                read = o.Get(scope, d.ID, 0);
                Assert.Equal(new object[] { "Changed", "n2", 4.0, ts.AddDays(1), ts, DataRecState.Unchanged },
                    new object[] { read.Description, read.Notes, read.Quantity, d.LastUpdated, read.DateCreated, d.RecState });
                // A fourth argument of true on a fresh, unchanged read only checks the row, and it
                // must not throw.
                o.Update(scope, read, ts, true, true, 0);
            }
        }

        [Fact]
        public void ConcurrencyRefusesItemsChangedSinceTheyWereRead()
        {
            int id = Item("CON");
            using (var scope = db.Scope())
            {
                var o = new doItem();
                dorItem d = o.Get(scope, id, 0);
                // Another writer changes LastUpdated, so d's timestamp no longer matches the row.
                db.Execute("UPDATE Item SET LastUpdated = '2030-01-01' WHERE ID = @i", "@i", id);
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, d, DateTime.Now, true, true, 0));
                // With the fourth argument false and an Unchanged record, nothing is written and
                // nothing throws.
                o.Update(scope, d, DateTime.Now, false, true, 0);
                d.Description = "Mine";
                d.RecState = DataRecState.Modified;
                // A modified record under the check throws. The record stays Modified and the row
                // keeps its description, as asserted next.
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, d, new DateTime(2031, 1, 1), false, true, 0));
                Assert.Equal(new object[] { DataRecState.Modified, "D CON" }, new object[] { d.RecState, o.Get(scope, id, 0).Description });
                // With the check off the write goes through and the passed time becomes
                // LastUpdated, so the following checked update matches.
                o.Update(scope, d, new DateTime(2031, 1, 1), false, false, 0);
                d.Description = "Again";
                d.RecState = DataRecState.Modified;
                o.Update(scope, d, new DateTime(2032, 1, 1), false, true, 0);
                Assert.Equal("Again", o.Get(scope, id, 0).Description);
                db.Execute("DELETE FROM Item WHERE ID = @i", "@i", id);
                d.RecState = DataRecState.Modified;
                // After the row is deleted, an unchecked update still throws. So does a check-only
                // call on an Unchanged record.
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, d, DateTime.Now, false, false, 0));
                d.RecState = DataRecState.Unchanged;
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, d, DateTime.Now, true, false, 0));
            }
        }

        [Fact]
        public void ProductOneUsesActiveAndKeepsDatesInUniversalTime()
        {
            string tz = Environment.GetEnvironmentVariable("TZ");
            // Etc/GMT-2 is two hours ahead of UTC, because these zone names invert the sign.
            // ClearCachedData makes TimeZoneInfo.Local pick up the new TZ, and the assert confirms
            // it did.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT-2");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Equal(TimeSpan.FromHours(2), TimeZoneInfo.Local.BaseUtcOffset);
                db.Execute("DELETE FROM Item");
                Item("F1", 1);
                Item("F0", 0);
                using (var scope = db.Scope())
                {
                    // Product 1 reads Active and inverts it, so F1 (Active 1) is not inactive and
                    // F0 is. Product 0 reads Inactive and gives the opposite.
                    Assert.Equal(new[] { false, true }, doItem.Select(scope, Query(0), 1).Select(r => r.Inactive));
                    Assert.Equal(new[] { true, false }, doItem.Select(scope, Query(0), 0, false).Select(r => r.Inactive));
                    var d = new dorItem { ItemLookupCode = "UTC", Inactive = true, SaleStartDate = new DateTime(2024, 3, 1, 10, 0, 0), SaleEndDate = new DateTime(2024, 3, 2, 10, 0, 0),
                        BlockSalesBeforeDate = new DateTime(2024, 4, 1, 10, 0, 0), BlockSalesAfterDate = new DateTime(2024, 5, 1, 10, 0, 0), RecState = DataRecState.New };
                    var o = new doItem();
                    // Saving under product 1 writes Active as the inverse of Inactive and leaves
                    // the Inactive column 0. At +2, a local 10:00 is stored as 08:00.
                    o.Update(scope, d, DateTime.Now, false, false, 1);
                    Assert.Equal(new object[] { false, false, new DateTime(2024, 3, 1, 8, 0, 0), new DateTime(2024, 5, 1, 8, 0, 0) },
                        new object[] { Column("Active", d.ID), Column("Inactive", d.ID), Column("SaleStartDate", d.ID), Column("BlockSalesAfterDate", d.ID) });
                    // Get under product 1 converts the dates back to local, so they equal what was
                    // saved. Under product 0 the stored universal value is returned.
                    dorItem read = o.Get(scope, d.ID, 1);
                    Assert.Equal(new object[] { true, d.SaleStartDate, d.SaleEndDate, d.BlockSalesBeforeDate, d.BlockSalesAfterDate },
                        new object[] { read.Inactive, read.SaleStartDate, read.SaleEndDate, read.BlockSalesBeforeDate, read.BlockSalesAfterDate });
                    Assert.Equal(new DateTime(2024, 4, 1, 8, 0, 0), new doItem().Get(scope, d.ID, 0).BlockSalesBeforeDate);
                    Assert.False(o.GetBase(scope, "F1", 1).Inactive);
                    read.RecState = DataRecState.Modified;
                    // Rewriting a product-1 record converts its local dates again, so SaleEndDate
                    // is stored as 08:00, not shifted twice.
                    o.Update(scope, read, DateTime.Now, false, true, 1);
                    Assert.Equal(new DateTime(2024, 3, 2, 8, 0, 0), Column("SaleEndDate", d.ID));
                }
            }
            finally
            {
                // Restores the previous TZ and clears the cache again, so later tests see the
                // original local zone.
                Environment.SetEnvironmentVariable("TZ", tz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void OnlyATypeZeroDiscountIsMarkedAndTheMarkerIsNotSaved()
        {
            int rel = Related(out int discount);
            int other = db.Insert("INSERT INTO QuantityDiscount (Description, Type) VALUES ('Q1', 1)");
            using (var scope = db.Scope())
            {
                var o = new doItem();
                // Read with relations, so the Type-0 discount shows QuantityDiscountID -1.
                dorItem d = doItem.Select(scope, Query(0), 0, true, "A.ID = @id", new SqlParamValue("@id", rel)).Single();
                d.RecState = DataRecState.Modified;
                // Saving that record stores the real discount ID, not the -1 marker.
                o.Update(scope, d, DateTime.Now, false, false, 0);
                Assert.Equal(discount, o.Get(scope, rel, 0).QuantityDiscountID);
                // Once the item points at the Type-1 discount, FillRelation leaves the stored ID
                // and sets QuantityDiscountItem to 0.
                db.Execute("UPDATE Item SET QuantityDiscountID = @q WHERE ID = @i", "@q", other, "@i", rel);
                d = o.Get(scope, rel, 0);
                o.FillRelation(scope, d);
                Assert.Equal(new object[] { other, 0 }, new object[] { d.QuantityDiscountID, d.QuantityDiscountItem });
            }
        }

        [Fact]
        public void BuildDescribesTheItemGrid()
        {
            // Columns appear in grid order. Each caption:type:OptionKind:Options string shows
            // ItemType with inline choices at kind 0, DepartmentID at kind 1 naming Department,
            // and LastUpdated as a vDate with no options.
            rrTable t = tsItemBase.Build();
            Assert.Equal(new object[] { "Item", "Items", "ID", "ItemLookupCode" }, new object[] { t.Name, t.Caption, t.Key, t.Code });
            Assert.Equal("LastUpdated ItemLookupCode Description ItemType SubDescription1 SubDescription2 SubDescription3 BinLocation Price Cost Quantity QuantityCommitted DepartmentID CategoryID",
                string.Join(" ", t.Columns.Select(c => c.Name)));
            Assert.Equal(new[] { "Item Type:vOption:0:Standard;Non-Inventory", "Department:vOption:1:Department", "Last Updated:vDate:0:" },
                new[] { t.Columns[3], t.Columns[12], t.Columns[0] }.Select(c => c.Caption + ":" + c.Type + ":" + c.OptionKind + ":" + c.Options));
        }
    }
}
