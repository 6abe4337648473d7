/*
 * Reads the store's settings from the Configuration table into two record objects: the company's
 * identity and address, and the store's behaviour settings. Each static reader builds its own
 * command from the SqlDatabaseScope, reads at most the first row, and returns a new record even
 * when the table is empty, in which case every field keeps its default. The company record's
 * address object is created along with the record, and the reader fills that object's fields in
 * place.
 */
using System.Data.SqlClient;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Summary description for recCompanyInformation.
    /// </summary>
    [System.Serializable]
    public class recCompanyInformation : recObject
    {
        public string Name { get; set; }

        public int StoreID { get; set; }

        /// <summary>
        /// Getter only: it returns the instance created by the field initializer, so a new record's
        /// address is filled in place rather than replaced.
        /// </summary>
        public recAddress Address { get { return _adrress; } }

        /// <summary>
        /// Filled only when the configuration row's TaxSystem equals TaxSystemEnum.ValueAdded;
        /// under any other tax system this and VATDetailID stay null.
        /// </summary>
        public string VATRegNumber { get; set; }

        public string VATDetailID { get; set; }

        private readonly recAddress _adrress = new recAddress();

    }

    /// <summary>
    /// Summary description for recStoreConfiguration.
    /// </summary>
    [System.Serializable]
    public class recStoreConfiguration : recObject
    {
        public int StoreID { get; set; }

        public CostUpdateMethodEnum CostUpdateMethod { get; set; }

        public TaxSystemEnum TaxSystem { get; set; }

        public int Options { get; set; }

        public int Options2 { get; set; }

        public int Options3 { get; set; }

        public int Options4 { get; set; }
    }

    public class EmailSettings
    {

        public string Subject { get; set; }

        public string MessageBody { get; set; }
        public string Signature { get; set; }
    }

    /// <summary>
    /// Summary description for doConfiguration.
    /// </summary>
    public class doConfiguration : doBase
    {
        /// <summary>
        /// TaxSystem is selected only to decide whether the VAT columns are read; it is not stored
        /// on the returned record.
        /// </summary>
        public static recCompanyInformation GetCompanyInformation(SqlDatabaseScope scope)
        {
            SqlCommand cmd = scope.Database.GetSqlStringCommand("SELECT StoreName, StoreAddress1, StoreAddress2, StoreCity, StoreState, StoreZip, StoreCountry, StorePhone, StoreFax, StoreEmail,StoreID, TaxSystem, VATRegistrationNumber, VATDetailID FROM Configuration");
            recCompanyInformation ret = new recCompanyInformation();
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd)))
            {
                // With no row the caller still gets a record, with a null Name, a StoreID of 0 and
                // an untouched address.
                if (reader.Read())
                {
                    ret.Name = reader.GetString("StoreName");
                    ret.StoreID = reader.GetInt32("StoreID");
                    {
                        // The inner block only limits the scope of the local alias adr used for
                        // the address fields.
                        recAddress adr = ret.Address;
                        adr.Address1 = reader.GetString("StoreAddress1");
                        adr.Address2 = reader.GetString("StoreAddress2");
                        adr.City = reader.GetString("StoreCity");
                        adr.State = reader.GetString("StoreState");
                        adr.Zip = reader.GetString("StoreZip");
                        adr.Country = reader.GetString("StoreCountry");
                        adr.Phone = reader.GetString("StorePhone");
                        adr.Fax = reader.GetString("StoreFax");
                        adr.EMail = reader.GetString("StoreEmail");
                    }
                    // The raw column value is compared as an int against the enum value, so the
                    // VAT fields are read only on an exact match.
                    if (reader.GetInt32("TaxSystem") == (int)TaxSystemEnum.ValueAdded)
                    {
                        ret.VATRegNumber = reader.GetString("VATRegistrationNumber");
                        ret.VATDetailID = reader.GetString("VATDetailID");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads the same Configuration row as GetCompanyInformation and returns a default record
        /// when there is no row.
        /// </summary>
        public static recStoreConfiguration GetStoreConfiguration(SqlDatabaseScope scope)
        {
            SqlCommand cmd = scope.Database.GetSqlStringCommand("SELECT StoreID, CostUpdateMethod, TaxSystem, Options, Options2, Options3, Options4 FROM Configuration");
            recStoreConfiguration ret = new recStoreConfiguration();
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd)))
            {
                if (reader.Read())
                {
                    ret.StoreID = reader.GetInt32("StoreID");
                    // Both enum columns are read through GetEnum, with None passed as the default
                    // value for each.
                    ret.CostUpdateMethod = reader.GetEnum<CostUpdateMethodEnum>("CostUpdateMethod", CostUpdateMethodEnum.None);
                    ret.TaxSystem = reader.GetEnum<TaxSystemEnum>("TaxSystem", TaxSystemEnum.None);
                    ret.Options = reader.GetInt32("Options");
                    ret.Options2 = reader.GetInt32("Options2");
                    ret.Options3 = reader.GetInt32("Options3");
                    ret.Options4 = reader.GetInt32("Options4");
                }
            }
            return ret;
        }
    }
}
