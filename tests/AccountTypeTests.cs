/*
 * Checks the account-type data objects against the class-shared Database fixture. Rows are seeded
 * by Add with fixed finance settings, then read, paged, filtered, updated and deleted through
 * doAccountType and doAccountTypeList inside a db.Scope. The Values helper flattens any record
 * into the same ten columns, so every read path is held to one column mapping. Counts are taken
 * from SQL or before a change, because rows from other tests stay in the shared table. The last
 * test checks the grid description from tsAccountTypeBase.Build without touching the database.
 */
using System;
using System.Data;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class AccountTypeTests : IClassFixture<Database>
    {
        private readonly Database db;

        public AccountTypeTests(Database db)
        {
            this.db = db;
        }

        private int Add(string code, string description)
        {
            // Every seeded row gets DateDueType 2, GracePeriod 10, minimum charge 1.5, rate 18.5,
            // the compounding flag 1, minimum payment 25 and HQID 3. Only code and description
            // vary, and the new ID is returned.
            return db.Insert("INSERT INTO AccountType (Code, Description, DateDueType, GracePeriod, MinimumFinanceCharge, AnnualInterestRate, "
                + "ApplyFinanceChargesOnFinanceCharges, MinimumPayment, HQID) VALUES (@c, @d, 2, 10, 1.5, 18.5, 1, 25, 3)", "@c", code, "@d", description);
        }

        private static rrTableQuery Query(int max)
        {
            // Queries the account-type table with key ID and code column Code; the tests pass max
            // 0 where they expect no row cap.
            return new rrTableQuery(doAccountType.TABLE_NAME, "ID", "Code") { MaxRecords = max };
        }

        private static object[] Values(dorAccountTypeBase d)
        {
            return new object[] { d.ID, d.Code, d.Description, d.DateDueType, d.GracePeriod, d.MinimumFinanceCharge, d.AnnualInterestRate,
                d.ApplyFinanceChargesOnFinanceCharges, d.MinimumPayment, d.HQID };
        }

        [Fact]
        public void SelectReadsAllOrOneAccountType()
        {
            int a = Add("SEL-A", "Select A"), b = Add("SEL-B", "Select B");
            using (var scope = db.Scope())
            {
                // A null query with ID 0 reads the whole table.
                dolRecord<dorAccountType> all = doAccountType.Select(scope, null, 0, null);
                Assert.Equal(db.Execute("SELECT COUNT(*) FROM AccountType"), all.Records.Length);
                Assert.Contains(all.Records, r => r.ID == a && r.Code == "SEL-A" && r.Description == "Select A" && r.HQID == 3);
                // A non-zero ID limits the read to that single row, even when a query is given.
                dorAccountType one = doAccountType.Select(scope, Query(0), b, null).Records.Single();
                Assert.Equal(new object[] { b, "SEL-B", "Select B", 2, 10, 1.5m, 18.5m, 1, 25m, 3 }, Values(one));
            }
        }

        [Fact]
        public void GetReadsEveryColumnOrGivesNull()
        {
            // A null description must read back as null, not as an empty string.
            int id = Add("GET", null);
            using (var scope = db.Scope())
            {
                var o = new doAccountType();
                Assert.Equal(new object[] { id, "GET", null, 2, 10, 1.5m, 18.5m, 1, 25m, 3 }, Values(o.Get(scope, id)));
                // An ID past the seeded rows gives null rather than an exception.
                Assert.Null(o.Get(scope, id + 100));
            }
        }

        [Fact]
        public void UpdateInsertsAndChangesDeleteRemovesAndCountCounts()
        {
            using (var scope = db.Scope())
            {
                var o = new doAccountType();
                // Count is taken first because the shared table may already hold rows from other
                // tests.
                int before = doAccountType.Count(scope);
                // AccountDateDueType.InvoiceDate is expected to be stored as DateDueType 2, the
                // same value Add writes.
                var d = new dorAccountType { Code = "NEW", Description = "New type", DateDueType = (int)AccountDateDueType.InvoiceDate, GracePeriod = 5,
                    MinimumFinanceCharge = 2m, AnnualInterestRate = 12.25m, ApplyFinanceChargesOnFinanceCharges = 1, MinimumPayment = 10m, HQID = 4,
                    RecState = DataRecState.New };
                // Update takes the record wrapped in doaAccountType; for a New record it inserts
                // the row, fills d.ID and resets RecState to Unchanged.
                o.Update(scope, new doaAccountType(d));
                Assert.Equal(new object[] { before + 1, DataRecState.Unchanged }, new object[] { doAccountType.Count(scope), d.RecState });
                Assert.Equal(new object[] { d.ID, "NEW", "New type", 2, 5, 2m, 12.25m, 1, 10m, 4 }, Values(o.Get(scope, d.ID)));
                d.Description = "Changed";
                d.GracePeriod = 0;
                d.ApplyFinanceChargesOnFinanceCharges = 0;
                // Marking the same record Modified makes the next Update change the existing row;
                // the zero values for GracePeriod and the flag must be written, not skipped.
                d.RecState = DataRecState.Modified;
                o.Update(scope, new doaAccountType(d));
                Assert.Equal(new object[] { d.ID, "NEW", "Changed", 2, 0, 2m, 12.25m, 0, 10m, 4 }, Values(o.Get(scope, d.ID)));
                o.Delete(scope, d);
                Assert.Equal(new object[] { before, null }, new object[] { doAccountType.Count(scope), o.Get(scope, d.ID) });
                // A second Delete of the already removed row throws DBConcurrencyException.
                Assert.Throws<DBConcurrencyException>(() => o.Delete(scope, d));
            }
        }

        [Fact]
        public void ListGetPagesTheTypesOfACodePrefix()
        {
            int a = Add("PG-1", "Page 1"), b = Add("PG-2", "Page 2");
            Add("PG-3", "Page 3");
            using (var scope = db.Scope())
            {
                // Page size 2, page index 0 and the prefix "PG-": the three matching codes give
                // RecordCount 3 and PageCount 2, with the two lowest IDs on the page.
                dolRecord<dorAccountTypeBase> list = doAccountTypeList.Get(scope, Query(2), 0, "PG-");
                Assert.Equal(new object[] { a, b, 3, 2 }, list.Records.Select(r => (object)r.ID).Concat(new object[] { list.RecordCount, list.PageCount }));
                Assert.Equal(new object[] { a, "PG-1", "Page 1", 2, 10, 1.5m, 18.5m, 1, 25m, 3 }, Values(list.Records[0]));
                // An ID with a null query and no prefix reads just that row.
                Assert.Equal(new[] { b }, doAccountTypeList.Get(scope, null, b, null).Records.Select(r => r.ID));
            }
        }

        [Fact]
        public void FindAppliesTheKnownFieldFiltersAndCapsOnlyItsOwnRead()
        {
            int a = Add("FX-ab", "alpha one"), b = Add("FX-cd", "beta one");
            Add("FX-ef", "alpha two");
            using (var scope = db.Scope())
            {
                var query = Query(0);
                // StartWith on Code and SuffixMatch on Description both apply. The Unknown field
                // matches no column and adds no condition, so a and b still come back.
                query.SystFilters = new[] { new rrFilterConditionSql("Code", rrFilterComparisionOperator.StartWith, "FX-"),
                    new rrFilterConditionSql("Description", rrFilterComparisionOperator.SuffixMatch, "one"),
                    new rrFilterConditionSql("Unknown", rrFilterComparisionOperator.Contain, "zzz") };
                Assert.Equal(new[] { a, b }, doAccountTypeList.Find(scope, query).Records.Select(r => r.ID));
                query.SystFilters = new[] { new rrFilterConditionSql("Description", rrFilterComparisionOperator.Contain, "lph") };
                query.MaxRecords = 1;
                // With MaxRecords 1, only the first of the two descriptions containing "lph" is
                // returned.
                Assert.Equal(new[] { a }, doAccountTypeList.Find(scope, query).Records.Select(r => r.ID));
                // A later Select with no query still reads more than one row, so Find's cap stays
                // with its own read.
                Assert.True(doAccountType.Select(scope, null, 0, null).Records.Length > 1);
                // Find needs a query: null throws ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => doAccountTypeList.Find(scope, null));
            }
        }

        [Fact]
        public void GetIndexesAndSelectReadTheFilteredTypes()
        {
            int a = Add("IX-1", "index"), b = Add("IX-2", "index");
            Add("IX-3", "other");
            using (var scope = db.Scope())
            {
                var query = Query(0);
                query.SortOrder = new[] { "A.ID DESC" };
                // GetIndexes returns only the matching IDs, in the query's ID DESC order; the
                // where clause uses alias A and takes its value as a parameter.
                Assert.Equal(new[] { b, a }, doAccountTypeList.GetIndexes(scope, query, "A.Description = @d", new SqlParamValue("@d", "index")));
                // Select with the same clause returns full records in the same order.
                var list = doAccountTypeList.Select(scope, query, "A.Description = @d", new SqlParamValue("@d", "index"));
                Assert.Equal(new[] { b, a }, list.Select(r => r.ID));
                Assert.Equal(new object[] { b, "IX-2", "index", 2, 10, 1.5m, 18.5m, 1, 25m, 3 }, Values(list[0]));
            }
        }

        [Fact]
        public void BuildDescribesTheAccountTypeGrid()
        {
            // Build needs no scope. It describes table AccountType with caption Account Types, key
            // and code ID, and two string columns, Description before Code.
            rrTable t = tsAccountTypeBase.Build();
            Assert.Equal(new object[] { "AccountType", "Account Types", "ID", "ID" }, new object[] { t.Name, t.Caption, t.Key, t.Code });
            Assert.Equal(new[] { "Description:Description:vString", "Code:Code:vString" }, t.Columns.Select(c => c.Name + ":" + c.Caption + ":" + c.Type));
        }
    }
}
