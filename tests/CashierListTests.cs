/*
 * Tests the paged cashier list against a small seeded set: five cashiers C01 to C03, D04 and D05,
 * one POS role, one taskpad and one login role. The constructor seeds only when Cashier is empty,
 * because xUnit builds a new test-class instance for each test while the database fixture is
 * shared. Get is checked to page, narrow by number prefix and join role and taskpad names. Find is
 * checked to apply filter conditions and its row cap. GetIndexes and Select are checked to take a
 * where clause with parameters.
 */
using System;
using System.Linq;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class CashierListTests : IClassFixture<Database>
    {
        private readonly Database db;

        public CashierListTests(Database db)
        {
            this.db = db;
            if (Convert.ToInt32(db.Execute("SELECT COUNT(*) FROM Cashier")) > 0)
                return;
            db.Execute("INSERT INTO MELDADEX_ApplicationRole (Code, Name, PrivilegesType) VALUES ('POS1', 'Till', 1)");
            db.Execute("INSERT INTO Taskpad (TaskpadName) VALUES ('Pad')");
            // C02 is the only inactive cashier; every row points at the one taskpad and stores
            // AutoID 70.
            foreach (string n in new[] { "C01", "C02", "C03", "D04", "D05" })
                db.Execute("INSERT INTO Cashier (Number, Name, EmailAddress, POSTaskpad, Inactive, AutoID) VALUES (@n, @m, @e, 1, @i, 70)",
                    "@n", n, "@m", "Name " + n, "@e", n + "@shop", "@i", n == "C02");
            // Only cashier 1 gets a login-role row, with the POS role seeded above.
            db.Execute("INSERT INTO MELDADEX_LoginRole (CashierID, PosRoleID, ManagerRoleID) VALUES (1, 1, -91933321)");
        }

        private static rrTableQuery Query(int max, params rrFilterConditionSql[] filters)
        {
            // Queries the cashier table with key ID and code column Number; the filters become the
            // SystFilters that Find applies.
            return new rrTableQuery(doCashiers.TABLE_NAME, "ID", "Number") { MaxRecords = max, SystFilters = filters };
        }

        private static rrFilterConditionSql Cond(string field, rrFilterComparisionOperator op, string value)
        {
            return new rrFilterConditionSql(field, op, value);
        }

        [Fact]
        public void GetGivesAPageWithRolesAndTaskpad()
        {
            using (var scope = db.Scope())
            {
                // Five rows at two per page give PageCount 3 and RecordCount 5, with the page
                // starting at the lowest numbers.
                dolRecord<dorCashiersBase> page = doCashiersList.Get(scope, Query(2), 0, null);
                Assert.Equal(new object[] { 3, 5, "C01", "C02" }, new object[] { page.PageCount, page.RecordCount, page.Records[0].Number, page.Records[1].Number });
                dorCashiersBase d = page.Records[0];
                // AutoID reads 0 under the configured database type even though 70 is stored; the
                // MySql test below reads the 70.
                Assert.Equal(new object[] { 1, "Name C01", "POS1", "<Full Access>", "Pad", 0 },
                    new object[] { d.ID, d.Name, d.POSCode, d.StoreManagerCode, d.TaskpadName, d.AutoID });
                // param narrows to the numbers that start with it; no match gives no pages.
                page = doCashiersList.Get(scope, Query(0), 0, "D");
                Assert.Equal(new object[] { 1, 2, "D04", "D05" }, new object[] { page.PageCount, page.RecordCount, page.Records[0].Number, page.Records[1].Number });
                page = doCashiersList.Get(scope, Query(2), 0, "X");
                Assert.Equal(new object[] { 0, 0, 0 }, new object[] { page.PageCount, page.RecordCount, page.Records.Length });
                // ID 3 with a null query reads the single cashier C03.
                Assert.Equal("C03", doCashiersList.Get(scope, null, 3, null).Records.Single().Number);
            }
        }

        [Fact]
        public void GetReadsAutoIDOnMySql()
        {
            // The global database type is saved so the finally block can restore it for the tests
            // that follow.
            DatabaseType type = AppSettings.Database.DatabaseType;
            try
            {
                AppSettings.Database.DatabaseType = DatabaseType.MySql;
                using (var scope = db.Scope())
                    Assert.Equal(70, doCashiersList.Get(scope, Query(1), 0, null).Records.Single().AutoID);
            }
            finally
            {
                AppSettings.Database.DatabaseType = type;
            }
        }

        [Fact]
        public void FindFiltersAndCaps()
        {
            using (var scope = db.Scope())
            {
                // Three numbers start with C, and the joined POS code and taskpad name come back
                // with the filtered rows.
                dolRecord<dorCashiersBase> found = doCashiersList.Find(scope, Query(0, Cond("Number", rrFilterComparisionOperator.StartWith, "C")));
                Assert.Equal(3, found.Records.Length);
                Assert.Equal(new object[] { "POS1", "Pad" }, new object[] { found.Records[0].POSCode, found.Records[0].TaskpadName });
                Assert.Equal(2, doCashiersList.Find(scope, Query(2, Cond("Number", rrFilterComparisionOperator.StartWith, "C"))).Records.Length);
                // The row cap ends with the batch; an unknown field adds no condition.
                Assert.Equal(5, doCashiersList.Find(scope, Query(0, Cond("Unknown", rrFilterComparisionOperator.StartWith, "Z"))).Records.Length);
                // Conditions combine: containing 0 and an email ending in 5@shop leaves only D05.
                Assert.Equal(1, doCashiersList.Find(scope, Query(0, Cond("Number", rrFilterComparisionOperator.Contains, "0"),
                    Cond("EmailAddress", rrFilterComparisionOperator.EndWith, "5@shop"))).Records.Length);
                // Name is in the joined role tables too: the filter is on the cashier's.
                Assert.Equal(2, doCashiersList.Find(scope, Query(0, Cond("Name", rrFilterComparisionOperator.StartWith, "Name D"))).Records.Length);
                Assert.Throws<ArgumentNullException>(() => doCashiersList.Find(scope, null));
            }
        }

        [Fact]
        public void GetIndexesAndSelectTakeFilterParameters()
        {
            using (var scope = db.Scope())
            {
                // The where clause is raw SQL on alias A with its value passed separately; D04 and
                // D05 are IDs 4 and 5 by insert order.
                Assert.Equal(new[] { 4, 5 }, doCashiersList.GetIndexes(scope, Query(0), "A.Number LIKE @n", new SqlParamValue("@n", "D%")));
                // C02, the one inactive cashier, has no login-role row, so its POS code reads
                // empty while the taskpad name still joins.
                dorCashiersBase d = doCashiersList.Select(scope, Query(0), "A.Inactive = @i", new SqlParamValue("@i", true)).Single();
                Assert.Equal(new object[] { "", "Pad" }, new object[] { d.POSCode, d.TaskpadName });
            }
        }
    }
}
