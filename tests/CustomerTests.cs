/*
 * Checks the customer data object: paged selection by account-number prefix, the display name
 * built from the names or the company, reads by ID or by sync GUID, and the grid table, whose
 * custom columns appear only once they have captions. Customers are inserted directly, and only
 * the number, names, company and sync GUID vary. Tests that change the process-wide database type
 * or custom captions restore them in finally, so other tests still see the defaults.
 */
using System;
using System.Linq;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.Core.Shared.Helper;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class CustomerTests : IClassFixture<Database>
    {
        private readonly Database db;

        public CustomerTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// The fixed columns include credit limit 500, balance 12.5, price level 2, discount 7.5
        /// and shipping service 9, which the read assertions compare against.
        /// </summary>
        private int Add(string number, string first, string last, string company, Guid? sync = null)
        {
            return db.Insert("INSERT INTO Customer (AccountNumber, FirstName, LastName, Company, SyncGuid, AccountTypeID, CreditLimit, "
                + "AccountBalance, GlobalCustomer, City, StoreID, CustomText1, CustomNumber1, CustomDate1, PriceLevel, CurrentDiscount, "
                + "DefaultShippingServiceID, TaxExempt, TaxNumber, TotalVisits) VALUES (@n, @f, @l, @c, @g, 3, 500, 12.5, 1, 'Oslo', 2, 'vip', 1.5, "
                + "'2024-03-01', 2, 7.5, 9, 1, 'T1', 4)", "@n", number, "@f", first, "@l", last,
                "@c", company, "@g", sync);
        }

        private static rrTableQuery Query(int max)
        {
            return new rrTableQuery(doCustomer.TABLE_NAME, "ID", "AccountNumber") { MaxRecords = max };
        }

        [Fact]
        public void SelectPagesTheCustomersOfAnAccountPrefixAndGetNameFallsBackToTheCompany()
        {
            int ann = Add("CS-1", "Ann", "Lee", "Lee Ltd"), shop = Add("CS-2", "", "", "Shop AS");
            Add("CS-3", "Bo", "", "");
            Add("XX-1", "Cy", "Dahl", "");
            using (var scope = db.Scope())
            {
                // Page size 2 over the prefix "CS-": three matches give RecordCount 3 and
                // PageCount 2, the first page holds the first two, and "XX-1" is excluded.
                dolRecord<dorCustomerBase> list = doCustomer.Select(scope, Query(2), 0, "CS-");
                Assert.Equal(new[] { ann, shop }, list.Records.Select(r => r.ID));
                Assert.Equal(new object[] { 3, 2 }, new object[] { list.RecordCount, list.PageCount });
                dorCustomerBase c = list.Records[0];
                // The unset CustomDate2 reads as null, and the null sync GUID reads as Guid.Empty.
                Assert.Equal(new object[] { "CS-1", "Lee Ltd", 3, 500m, 12.5m, true, "Oslo", 2, "vip", 1.5, new DateTime(2024, 3, 1), null, Guid.Empty },
                    new object[] { c.AccountNumber, c.Company, c.AccountTypeID, c.CreditLimit, c.AccountBalance, c.GlobalCustomer, c.Address.City,
                        c.StoreID, c.CustomText1, c.CustomNumber1, c.CustomDate1, c.CustomDate2, c.SyncGuid });
                // MaxRecords 0 puts all three matches on one page. GetName joins the first and
                // last names with a space, falls back to the company when both names are empty,
                // and gives the first name alone when the last name is empty.
                list = doCustomer.Select(scope, Query(0), 0, "CS-");
                Assert.Equal(new object[] { 3, 1, "Ann Lee", "Shop AS", "Bo" },
                    new object[] { list.RecordCount, list.PageCount }.Concat(list.Records.Select(r => r.GetName())));
                // A null prefix counts every customer in the table, including rows other tests in
                // this class added to the shared fixture.
                Assert.Equal(db.Execute("SELECT COUNT(*) FROM Customer"), doCustomer.Select(scope, Query(0), 0, null).RecordCount);
                // A nonzero ID selects only that customer.
                Assert.Equal(new[] { shop }, doCustomer.Select(scope, Query(2), shop, null).Records.Select(r => r.ID));
                Assert.Null(doCustomer.Select(scope, null, 0, "CS-"));
            }
        }

        [Fact]
        public void GetReadsTheCustomerColumnsByID()
        {
            int id = Add("GT-1", "Eve", "Berg", "");
            using (var scope = db.Scope())
            {
                dorCustomer c = new doCustomer().Get(scope, id, 0);
                // Stored price level 2 reads as PriceB and the discount as the float 7.5. The null
                // Notes and LastVisit columns stay null.
                Assert.Equal(new object[] { id, "GT-1", "Eve Berg", CustomerPriceLevel.PriceB, 7.5f, 9, true, "T1", null, 4, null, true },
                    new object[] { c.ID, c.AccountNumber, c.GetName(), c.PriceLevel, c.CurrentDiscount, c.ShippingServiceID, c.TaxExempt,
                        c.TaxNumber, c.Notes, c.TotalVisits, c.LastVisit, c.GlobalCustomer });
                Assert.Null(new doCustomer().Get(scope, id + 100, 0));
            }
        }

        [Fact]
        public void SynchDatabasesFindCustomersBySyncGuidAndReadIt()
        {
            Guid sync = Guid.NewGuid();
            int id = Add("SY-1", "Sam", "Holm", "", sync);
            try
            {
                // The GUID reads are exercised with the database type set to SQLServerSynch;
                // finally sets it back to SqlServer.
                AppSettings.Database.DatabaseType = DatabaseType.SQLServerSynch;
                using (var scope = db.Scope())
                {
                    var o = new doCustomer();
                    Assert.Equal(sync, o.Get(scope, id, 0).SyncGuid);
                    dorCustomer c = o.Get(scope, sync, 0);
                    Assert.Equal(new object[] { id, sync }, new object[] { c.ID, c.SyncGuid });
                    // An unknown GUID returns null.
                    Assert.Null(new doCustomer().Get(scope, Guid.NewGuid(), 0));
                    Assert.Equal(sync, doCustomer.Select(scope, Query(0), id, null).Records.Single().SyncGuid);
                }
            }
            finally
            {
                AppSettings.Database.DatabaseType = DatabaseType.SqlServer;
            }
        }

        [Fact]
        public void BuildListsTheFixedColumnsAndOnlyTheCaptionedCustomColumns()
        {
            rrTable t = tsCustomerBase.Build();
            // With no custom captions, Build gives 18 columns. The last one is AccountTypeID, an
            // option column of kind 1 drawing its options from AccountType.
            Assert.Equal(new object[] { "Customer", "Customers", "ID", "AccountNumber", 18 }, new object[] { t.Name, t.Caption, t.Key, t.Code, t.Columns.Count });
            rrTableColumn type = t.Columns.Last();
            Assert.Equal(new object[] { "AccountTypeID", rrTableColumnType.vOption, 1, "AccountType" }, new object[] { type.Name, type.Type, type.OptionKind, type.Options });
            try
            {
                // Captioning two custom fields adds exactly those two columns after AccountTypeID,
                // headed by their captions. Text comes before date even though the date caption
                // was set first, and CustomDate2 becomes a date-time column.
                CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomDate2] = "Birthday";
                CustomCaptionHelper.CustomerCustomCaptions[CustomCaptionStyleCustomer.CustomText1] = "Club";
                t = tsCustomerBase.Build();
                Assert.Equal(new[] { "AccountTypeID:Account Type", "CustomText1:Club", "CustomDate2:Birthday" },
                    t.Columns.Skip(17).Select(c => c.Name + ":" + c.Caption));
                Assert.Equal(rrTableColumnType.vDateTime, t.Columns.Last().Type);
            }
            finally
            {
                // Every caption is reset to empty, so later builds again get no custom columns.
                foreach (CustomCaptionStyleCustomer s in Enum.GetValues(typeof(CustomCaptionStyleCustomer)))
                    CustomCaptionHelper.CustomerCustomCaptions[s] = string.Empty;
            }
        }
    }
}
