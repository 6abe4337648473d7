/*
 * Integration tests for doWorksheet. Insert writes a worksheet header and fills in its ID and time
 * stamp, CreateStore links stores, and the CreateItem and CreateEntry methods each add one detail
 * row for a worksheet. Each detail test goes through Entry, which inserts a style-301 worksheet in
 * a fresh scope, runs one create call and reads a single value from the detail table for that
 * worksheet. Several detail queries fold more than one column into one number so that one
 * assertion checks them all, for example PriceA * 100 + PriceB * 10 + PriceC.
 */
using System;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class WorksheetTests : IClassFixture<Database>
    {
        private readonly Database db;

        public WorksheetTests(Database db)
        {
            this.db = db;
        }

        private object Row(string sql, int worksheet)
        {
            return db.Execute(sql, "@w", worksheet);
        }

        /// <summary>
        /// Inserts a minimal New worksheet of style 301 through the given scope and returns the ID
        /// that Insert set on the record.
        /// </summary>
        private int NewWorksheet(SqlDatabaseScope scope, doWorksheet dao)
        {
            dorWorksheet dor = new dorWorksheet { Style = 301, EffectiveDate = new DateTime(2024, 5, 1), Title = "Sale", RecState = DataRecState.New };
            dao.Insert(scope, dor);
            return dor.ID;
        }

        [Fact]
        public void InsertGivesIdAndTimeStamp()
        {
            doWorksheet dao = new doWorksheet();
            dorWorksheet first = new dorWorksheet { Style = 250, Status = 1, EffectiveDate = new DateTime(2024, 5, 1), Title = "Items", FromDate = new DateTime(2024, 4, 1), RecState = DataRecState.New };
            dorWorksheet second = new dorWorksheet { Style = 250, EffectiveDate = new DateTime(2024, 5, 2), Title = "More", Notes = "n", RecState = DataRecState.New };
            // Each insert uses its own scope, and the IDs still come out consecutive.
            using (SqlDatabaseScope scope = db.Scope())
                dao.Insert(scope, first);
            using (SqlDatabaseScope later = db.Scope())
                dao.Insert(later, second);
            Assert.Equal(first.ID + 1, second.ID);
            // The time stamp is 8 bytes long and matches the DBTimeStamp column of its row.
            Assert.Equal(8, first.TimeStamp.Length);
            Assert.NotEqual(first.TimeStamp, second.TimeStamp);
            Assert.Equal(first.TimeStamp, Row("SELECT DBTimeStamp FROM Worksheet WHERE ID = @w", first.ID));
            Assert.Equal(DataRecState.Unchanged, first.RecState);
            // Style 120 converts to yyyy-mm-dd hh:mi:ss and nchar(10) keeps only the date, so
            // FromDate reads "2024-04-01". The Notes IS NULL condition checks that an unset Notes
            // is stored as NULL.
            Assert.Equal("Items 250 1 2024-04-01", Row("SELECT Title + ' ' + CONVERT(nvarchar, Style) + ' ' + CONVERT(nvarchar, Status) + ' ' + CONVERT(nchar(10), FromDate, 120) FROM Worksheet WHERE Notes IS NULL AND ID = @w", first.ID));
            // An unset FromDate is stored as NULL.
            Assert.Equal(DBNull.Value, Row("SELECT FromDate FROM Worksheet WHERE ID = @w", second.ID));
        }

        [Fact]
        public void CreateStoreAddsEveryOtherStore()
        {
            // Resets Store to exactly A, B and C.
            db.Execute("DELETE FROM Store; INSERT INTO Store (StoreCode) VALUES ('A'); INSERT INTO Store (StoreCode) VALUES ('B'); INSERT INTO Store (StoreCode) VALUES ('C')");
            int b = Convert.ToInt32(db.Execute("SELECT ID FROM Store WHERE StoreCode = 'B'"));
            using (SqlDatabaseScope scope = db.Scope())
            {
                doWorksheet dao = new doWorksheet();
                int w = NewWorksheet(scope, dao);
                // Every store except B is linked, which gives 2 rows and none for B.
                dao.CreateStore(scope, w, b);
                Assert.Equal(2, Row("SELECT COUNT(*) FROM WorksheetStore WHERE WorksheetID = @w", w));
                Assert.Equal(0, Row("SELECT COUNT(*) FROM WorksheetStore WHERE WorksheetID = @w AND StoreID = " + b, w));
            }
        }

        /// <summary>
        /// Runs create on a new worksheet and gives the first value of sql on its rows (@w).
        /// </summary>
        private object Entry(Action<doWorksheet, SqlDatabaseScope, int> create, string sql)
        {
            using (SqlDatabaseScope scope = db.Scope())
            {
                doWorksheet dao = new doWorksheet();
                int w = NewWorksheet(scope, dao);
                create(dao, scope, w);
                // The filter is appended here, so sql must be a plain SELECT with no WHERE of its
                // own.
                return Row(sql + " WHERE WorksheetID = @w", w);
            }
        }

        [Fact]
        public void CreateItemAddsAnItemUpdate()
        {
            // CreateItem and CreateEntry250 both write the item to Worksheet_ItemUpdate.
            Assert.Equal(11, Entry((d, s, w) => d.CreateItem(s, w, 11), "SELECT ItemID FROM Worksheet_ItemUpdate"));
        }

        [Fact]
        public void CreateEntry250AddsAnItemUpdate()
        {
            Assert.Equal(12, Entry((d, s, w) => d.CreateEntry250(s, w, 12), "SELECT ItemID FROM Worksheet_ItemUpdate"));
        }

        [Fact]
        public void CreateEntry301AddsASalePrice()
        {
            // 1 to 30 June is 29 days, so 1.2345 + 100 × 29 + DetailID gives 2901.2345 only when
            // the sale price is 1.2345 and DetailID is 0.
            Assert.Equal(2901.2345m, Entry((d, s, w) => d.CreateEntry301(s, w, 5, 1.2345m, new DateTime(2024, 6, 1), new DateTime(2024, 6, 30)),
                "SELECT SalePrice + 100 * DATEDIFF(day, SaleStartDate, SaleEndDate) + DetailID FROM Worksheet_SalePrices"));
        }

        [Fact]
        public void CreateEntry302AddsACost()
        {
            Assert.Equal(0.5m, Entry((d, s, w) => d.CreateEntry302(s, w, 5, 0.5m), "SELECT Cost FROM Worksheet_ItemCost"));
        }

        [Fact]
        public void CreateEntry304AddsAPrice()
        {
            // Price + DetailID of 2.5 means the price is stored as given with DetailID 0.
            Assert.Equal(2.5m, Entry((d, s, w) => d.CreateEntry304(s, w, 5, 2.5m), "SELECT Price + DetailID FROM Worksheet_ItemPrice"));
        }

        [Fact]
        public void CreateEntry305AddsPriceLevels()
        {
            // 3, 2 and 1 land in PriceA, PriceB and PriceC: 300 + 20 + 1 = 321.
            Assert.Equal(321m, Entry((d, s, w) => d.CreateEntry305(s, w, 5, 3m, 2m, 1m), "SELECT PriceA * 100 + PriceB * 10 + PriceC FROM Worksheet_ItemPriceLevel"));
        }

        [Fact]
        public void CreateEntry306AddsPriceLimits()
        {
            // 91 = 9 × 10 + 1, so the second value is the upper bound and the first is the lower.
            Assert.Equal(91m, Entry((d, s, w) => d.CreateEntry306(s, w, 5, 1m, 9m), "SELECT PriceUpperBound * 10 + PriceLowerBound FROM Worksheet_ItemPriceLimit"));
        }

        [Fact]
        public void CreateEntry308AddsARestock()
        {
            // 104.5 = 10 × 10 + 4.5, so 10 is the restock level and 4.5 the reorder point.
            Assert.Equal(104.5, Entry((d, s, w) => d.CreateEntry308(s, w, 5, 4.5, 10), "SELECT RestockLevel * 10 + ReorderPoint FROM Worksheet_ItemRestock"));
        }

        [Fact]
        public void CreateEntry320AddsATax()
        {
            Assert.Equal(7, Entry((d, s, w) => d.CreateEntry320(s, w, 5, 7), "SELECT TaxID FROM Worksheet_ItemTax"));
        }

        [Fact]
        public void CreateStoreForAnUnknownStoreAddsEveryStore()
        {
            db.Execute("DELETE FROM Store; INSERT INTO Store (StoreCode) VALUES ('A'); INSERT INTO Store (StoreCode) VALUES ('B')");
            using (SqlDatabaseScope scope = db.Scope())
            {
                doWorksheet dao = new doWorksheet();
                int w = NewWorksheet(scope, dao);
                // -1 matches no store, so every store is linked.
                dao.CreateStore(scope, w, -1);
                Assert.Equal(2, Row("SELECT COUNT(*) FROM WorksheetStore WHERE WorksheetID = @w", w));
            }
        }

        [Fact]
        public void InsertSendsAMissingTitleAsEmptyAndCutsLongText()
        {
            using (SqlDatabaseScope scope = db.Scope())
            {
                // Neither record sets RecState. The untitled one has 300 characters of notes, and
                // the other has a 60-character title.
                dorWorksheet untitled = new dorWorksheet { EffectiveDate = new DateTime(2024, 5, 1), Notes = new string('n', 300) };
                dorWorksheet longTitle = new dorWorksheet { EffectiveDate = new DateTime(2024, 5, 1), Title = new string('t', 60) };
                doWorksheet dao = new doWorksheet();
                dao.Insert(scope, untitled);
                dao.Insert(scope, longTitle);
                // A missing title is stored as an empty string, notes are cut to 255 characters
                // and a title to 50.
                Assert.Equal("", Row("SELECT Title FROM Worksheet WHERE ID = @w", untitled.ID));
                Assert.Equal(255, Row("SELECT LEN(Notes) FROM Worksheet WHERE ID = @w", untitled.ID));
                Assert.Equal(50, Row("SELECT LEN(Title) FROM Worksheet WHERE ID = @w", longTitle.ID));
            }
        }
    }
}
