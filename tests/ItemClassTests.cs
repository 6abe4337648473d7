/*
 * Checks the item class data objects: the class itself with paged selection, reads and inserts
 * whose column set depends on a product number, plus its components, its matrix attribute display
 * orders and its grid description. Class inserts rows directly with a fixed class type, dimensions
 * and price, while Record builds a fully filled New record for the insert tests. Columns that are
 * not written read back as empty strings, zero or null, which is how the tests tell written and
 * unwritten columns apart.
 */
using System;
using System.Linq;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class ItemClassTests : IClassFixture<Database>
    {
        private readonly Database db;

        public ItemClassTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// The description is "D " joined to the code in SQL. ClassType 1 reads as NonInventory,
        /// and SubDescription1 is the only sub-description set.
        /// </summary>
        private int Class(string code)
            => db.Insert("INSERT INTO ItemClass (ItemLookupCode, Description, ClassType, Dimensions, Title1, UseComponentPrice, SubDescription1, Price, TaxID, BarcodeFormat, Notes) "
                + "VALUES (@c, 'D ' + @c, 1, 2, 'Size', 1, 'Sub', 4.75, 3, 5, NULL)", "@c", code);

        /// <summary>
        /// Sets both base and extended columns, so the insert tests can see which ones each product
        /// number writes. Title3 and SubDescription2 are left unset.
        /// </summary>
        private static dorItemClass Record(string code)
            => new dorItemClass { ItemLookupCode = code, Description = "Shirt", Dimensions = 2, Title1 = "Size", Title2 = "Color", UseComponentPrice = true,
                SubDescription1 = "S1", SubDescription3 = "S3", Price = 9.99m, Cost = 4.5m, DepartmentID = 2, CategoryID = 3, SupplierID = 4, TaxID = 5, BarcodeFormat = 6, Notes = "N",
                RecState = DataRecState.New };

        [Fact]
        public void SelectPagesByClassCodeStart()
        {
            db.Execute("DELETE FROM ItemClass");
            int a = Class("C1");
            Class("C2");
            Class("X1");
            using (var scope = db.Scope())
            {
                var query = new rrTableQuery(doItemClass.TABLE_NAME, "ID", "ItemLookupCode") { MaxRecords = 1 };
                // One record per page with prefix "C": C1 and C2 match and X1 does not, giving 2
                // records and 2 pages, with C1 on the first page.
                dolRecord<dorItemClassBase> page = doItemClass.Select(scope, query, 0, "C");
                dorItemClassBase d = page.Records.Single();
                Assert.Equal(new object[] { "C1", "D C1", ItemClassType.NonInventory, (byte)2, "Size", true, 2, 2 },
                    new object[] { d.ItemLookupCode, d.Description, d.ClassType, d.Dimensions, d.Title1, d.UseComponentPrice, page.PageCount, page.RecordCount });
                // Passing an ID reads that class alone and reports zero page and record counts.
                page = doItemClass.Select(scope, query, a, null);
                Assert.Equal(new object[] { a, 0, 0 }, new object[] { page.Records.Single().ID, page.PageCount, page.RecordCount });
            }
        }

        [Fact]
        public void GetReadsTheExtendedColumnsOrNull()
        {
            int id = Class("G1");
            using (var scope = db.Scope())
            {
                var o = new doItemClass();
                dorItemClass d = o.Get(scope, id);
                // SubDescription2 was never inserted and reads as an empty string; the NULL Notes
                // column stays null.
                Assert.Equal(new object[] { "G1", ItemClassType.NonInventory, "Sub", "", 4.75m, 3, (byte)5, null },
                    new object[] { d.ItemLookupCode, d.ClassType, d.SubDescription1, d.SubDescription2, d.Price, d.TaxID, d.BarcodeFormat, d.Notes });
                Assert.NotNull(d.TimeStamp);
                Assert.Null(o.Get(scope, id + 100));
            }
        }

        [Fact]
        public void InsertForProductOneWritesTheExtendedColumns()
        {
            using (var scope = db.Scope())
            {
                var o = new doItemClass();
                dorItemClass d = Record("P1");
                // Product 1 writes the extended columns such as sub-descriptions, price, cost,
                // department, tax and notes. The timestamp left on the record is expected to match
                // the stored one.
                o.Insert(scope, d, 1);
                Assert.Equal(DataRecState.Unchanged, d.RecState);
                dorItemClass read = o.Get(scope, d.ID);
                Assert.Equal(d.TimeStamp, read.TimeStamp);
                Assert.Equal(new object[] { "P1", "Shirt", (byte)2, "Color", true, "S1", "S3", 9.99m, 4.5m, 2, 3, 4, 5, (byte)6, "N" },
                    new object[] { read.ItemLookupCode, read.Description, read.Dimensions, read.Title2, read.UseComponentPrice, read.SubDescription1, read.SubDescription3,
                        read.Price, read.Cost, read.DepartmentID, read.CategoryID, read.SupplierID, read.TaxID, read.BarcodeFormat, read.Notes });
            }
        }

        [Fact]
        public void InsertForProductZeroWritesTheBaseColumnsOnly()
        {
            using (var scope = db.Scope())
            {
                var o = new doItemClass();
                dorItemClass d = Record("P0");
                // Product 0 keeps base columns such as Title2 and UseComponentPrice. The extended
                // ones read back as defaults: an empty string, 0 and null.
                o.Insert(scope, d, 0);
                dorItemClass read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "P0", "Color", true, "", 0m, 0, null }, new object[] { read.ItemLookupCode, read.Title2, read.UseComponentPrice, read.SubDescription1, read.Price, read.TaxID, read.Notes });
            }
        }

        [Fact]
        public void InsertRebuildsItsCommandWhenTheProductChanges()
        {
            using (var scope = db.Scope())
            {
                var o = new doItemClass();
                dorItemClass first = Record("A"), plain = Record("B"), again = Record("C");
                plain.SubDescription1 = "other";
                again.SubDescription1 = "again";
                // Inserting with products 1, 0 and 1 in turn on one object checks that the command
                // built for one product is not reused for the other. The middle record loses its
                // sub-description, and the third keeps its own.
                o.Insert(scope, first, 1);
                o.Insert(scope, plain, 0);
                o.Insert(scope, again, 1);
                Assert.Equal(new[] { "S1", "", "again" }, new[] { first, plain, again }.Select(r => o.Get(scope, r.ID).SubDescription1));
            }
        }

        [Fact]
        public void ComponentInsertAndGet()
        {
            using (var scope = db.Scope())
            {
                var o = new doItemClassComponent();
                var d = new dorItemClassComponent { ItemClassID = 7, ItemID = 8, Quantity = 1.5, Price = 2.25m, Detail1 = "Red", Detail3 = "L" };
                DateTime ts = new DateTime(2024, 6, 1, 12, 0, 0);
                // The passed time is stored as LastUpdated, and the insert fills in the record's
                // ID and TimeStamp. Detail2 was not set and reads back empty.
                o.Insert(scope, d, ts);
                Assert.NotNull(d.TimeStamp);
                dorItemClassComponent read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { 7, 8, 1.5, 2.25m, "Red", "", "L", ts, d.TimeStamp },
                    new object[] { read.ItemClassID, read.ItemID, read.Quantity, read.Price, read.Detail1, read.Detail2, read.Detail3, read.LastUpdated, read.TimeStamp });
                Assert.Null(o.Get(scope, d.ID + 100));
            }
        }

        [Fact]
        public void ComponentSelectListsTheComponentsOfOneClass()
        {
            using (var scope = db.Scope())
            {
                var o = new doItemClassComponent();
                foreach (int item in new[] { 3, 1, 2 })
                    o.Insert(scope, new dorItemClassComponent { ItemClassID = item == 2 ? 21 : 20, ItemID = item, Detail1 = "D" + item }, DateTime.Now);
                Assert.Equal(new[] { "3:D3", "1:D1" }, o.Select(scope, 20).Select(r => r.ItemID + ":" + r.Detail1));
                // A class with no components yields an empty result, not null.
                Assert.Empty(o.Select(scope, 22));
            }
        }

        [Fact]
        public void MatrixAttributeDisplayOrderInsertAndSelect()
        {
            using (var scope = db.Scope())
            {
                var o = new doMatrixAttributeDisplayOrder();
                var red = new dorMatrixAttributeDisplayOrder { ItemClassID = 30, Dimension = 1, Attribute = "Red", Code = "R", Inactive = true };
                // Insert fills in the ID, and the expected strings rely on the next insert taking
                // the following ID.
                o.Insert(scope, red);
                o.Insert(scope, new dorMatrixAttributeDisplayOrder { ItemClassID = 30, Dimension = 2, Attribute = "Large", Code = "L", DisplayOrder = 4 });
                o.Insert(scope, new dorMatrixAttributeDisplayOrder { ItemClassID = 31, Attribute = "Other" });
                Assert.True(red.ID > 0);
                // An unset DisplayOrder appears as empty text and an unset Inactive as False; the
                // class 31 row is excluded.
                Assert.Equal(new[] { red.ID + ":30:1:Red:R::True", (red.ID + 1) + ":30:2:Large:L:4:False" },
                    o.Select(scope, 30).OrderBy(r => r.ID).Select(r => string.Join(":", r.ID, r.ItemClassID, r.Dimension, r.Attribute, r.Code, r.DisplayOrder, r.Inactive)));
            }
        }

        [Fact]
        public void BuildDescribesTheItemClassGrid()
        {
            rrTable t = tsItemClassBase.Build();
            Assert.Equal(new object[] { "ItemClass", "Item Classes", "ID", "ItemLookupCode" }, new object[] { t.Name, t.Caption, t.Key, t.Code });
            Assert.Equal(new[] { "ItemLookupCode:vText", "Description:vString", "ClassType:vOption", "Dimensions:vInt", "Title1:vString", "Title2:vString", "Title3:vString" },
                t.Columns.Select(c => c.Name + ":" + c.Type));
            // ClassType is an option column of kind 0 with inline options, so 0 is Inventory and 1
            // is Non-Inventory, matching the NonInventory read of ClassType 1 above.
            Assert.Equal(new object[] { "Class Type", 0, "Inventory;Non-Inventory" }, new object[] { t.Columns[2].Caption, t.Columns[2].OptionKind, t.Columns[2].Options });
        }
    }
}
