/*
 * Checks how the configuration reader maps the single Configuration row into a company-information
 * record and a store-configuration record. Each test rewrites the table through Configure. It then
 * reads the row inside a scope of the shared Database fixture, so any change written before or
 * during the scope is what the readers see.
 */
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class ConfigurationTests : IClassFixture<Database>
    {
        private readonly Database db;

        public ConfigurationTests(Database db)
        {
            this.db = db;
        }

        private void Configure(int taxSystem)
        {
            db.Execute("DELETE FROM Configuration; INSERT INTO Configuration (StoreID, StoreName, StoreAddress1, StoreAddress2, StoreCity, StoreState, StoreZip, "
                + "StoreCountry, StorePhone, StoreFax, StoreEmail, TaxSystem, VATRegistrationNumber, VATDetailID, CostUpdateMethod, Options, Options2, Options3, Options4) "
                + "VALUES (7, 'Shop', 'a1', 'a2', 'City', 'ST', '12345', 'Land', '555', '556', 'x@y.z', @t, 'VAT9', 'D1', 2, 1, 2, 3, 4)", "@t", taxSystem);
        }

        [Fact]
        public void GetCompanyInformationReadsVatOnlyForVatSystem()
        {
            Configure(2);
            using (var scope = db.Scope())
            {
                recCompanyInformation c = doConfiguration.GetCompanyInformation(scope);
                Assert.Equal(new object[] { "Shop", 7, "a1", "a2", "City", "ST", "12345", "Land", "555", "556", "x@y.z", "VAT9", "D1" },
                    new object[] { c.Name, c.StoreID, c.Address.Address1, c.Address.Address2, c.Address.City, c.Address.State, c.Address.Zip,
                        c.Address.Country, c.Address.Phone, c.Address.Fax, c.Address.EMail, c.VATRegNumber, c.VATDetailID });
                // With tax system 1, the test expects the VAT registration number and VAT detail
                // ID to read back as null even though the row still holds them, while the name is
                // still read.
                Configure(1);
                c = doConfiguration.GetCompanyInformation(scope);
                Assert.Equal(new object[] { "Shop", null, null }, new object[] { c.Name, c.VATRegNumber, c.VATDetailID });
            }
        }

        [Fact]
        public void GetStoreConfigurationReadsEnumsAndOptions()
        {
            Configure(2);
            using (var scope = db.Scope())
            {
                recStoreConfiguration s = doConfiguration.GetStoreConfiguration(scope);
                Assert.Equal(new object[] { 7, CostUpdateMethodEnum.Average, TaxSystemEnum.ValueAdded, 1, 2, 3, 4 },
                    new object[] { s.StoreID, s.CostUpdateMethod, s.TaxSystem, s.Options, s.Options2, s.Options3, s.Options4 });
                // The codes 9 and -1 are expected to read back as the None members instead of
                // raising an error or keeping the raw number.
                db.Execute("UPDATE Configuration SET CostUpdateMethod = 9, TaxSystem = -1");
                s = doConfiguration.GetStoreConfiguration(scope);
                Assert.Equal(new object[] { CostUpdateMethodEnum.None, TaxSystemEnum.None }, new object[] { s.CostUpdateMethod, s.TaxSystem });
            }
        }
    }
}
