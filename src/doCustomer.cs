/*
 * Reads Customer rows into dorCustomerBase and dorCustomer objects. Select pages through the base
 * columns with TableSelectBuilder and returns them with page and row counts. Get loads one full
 * customer by either its integer ID or its SyncGuid. Both pick extra key columns from
 * AppSettings.Database.DatabaseType: PostgreSql adds AutoID and SyncGuid, and SQLServerSynch adds
 * SyncGuid. The two Set overloads copy the current reader row onto the object, the dorCustomer one
 * first calling the base one, so the selected columns must include every name the matching
 * overload reads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
  /// missing documentation
	/// </summary>
  public class doCustomer : doBase
  {
    #region Fields
    public new const string TABLE_NAME = "Customer";
    public new const int TABLE_ID = 951001040;
    /// <summary>
    /// Kept as the tail of FIELDS_BASE, so each custom column is selected by both Select and Get.
    /// </summary>
    private const string FIELDS_CUSTOM = "A.CustomText1, A.CustomText2, A.CustomText3, A.CustomText4, A.CustomText5, A.CustomNumber1, A.CustomNumber2, A.CustomNumber3, A.CustomNumber4, A.CustomNumber5, A.CustomDate1, A.CustomDate2, A.CustomDate3, A.CustomDate4, A.CustomDate5";
    private const string FIELDS_BASE = "A.ID, A.HQID, A.LastUpdated, A.AccountNumber, A.Title, A.FirstName, A.LastName, A.Company, A.AccountTypeID, A.CreditLimit, A.AccountBalance, A.GlobalCustomer, A.Address, A.Address2, A.City, A.State, A.Zip, A.Country, A.PhoneNumber, A.FaxNumber, A.EmailAddress,A.StoreID," + FIELDS_CUSTOM;
    /// <summary>
    /// Starts with a comma because Get appends it straight after FIELDS_BASE; only Get selects
    /// these columns, which only the dorCustomer overload of Set reads.
    /// </summary>
    private const string FIELDS_CUSTOMER = ", A.PriceLevel, A.CurrentDiscount, A.PrimaryShipToID, A.DefaultShippingServiceID, A.CashierID, A.SalesRepID, A.AssessFinanceCharges, A.LimitPurchase, A.LayawayCustomer, A.Employee, A.TaxExempt, A.TaxNumber, A.Notes, A.AccountOpened, A.TotalSales, A.TotalSavings, A.TotalVisits, A.LastVisit, A.LastStartingDate, A.LastClosingDate, A.LastClosingBalance ";
    #endregion
    #region Select
    /// <summary>
    /// missing documentation
    /// </summary>
    public static dolRecord<dorCustomerBase> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
    {
      string fields;
      //start normal fields
      fields = FIELDS_BASE;
      // Set reads AutoID on PostgreSql and SyncGuid on both of these database types, so the list
      // must carry them here for Set to find them.
      if (AppSettings.Database.DatabaseType == DatabaseType.PostgreSql)
      {
				fields = "AutoID,SyncGuid," + FIELDS_BASE;
      }
      else if (AppSettings.Database.DatabaseType == DatabaseType.SQLServerSynch)
      {
        fields = "SyncGuid," + FIELDS_BASE;
      }

      List<dorCustomerBase> l = new List<dorCustomerBase>();
      rrSelectQuery q = new rrSelectQuery(fields);
      // The third argument is true only when ID is zero or negative.
      TableSelectBuilder build = new TableSelectBuilder(scope, query, (ID <= 0));
      int pages, count;
      // When paging cannot be built, null is returned rather than an empty dolRecord.
      if (!build.BuildPaging(q, ID, param, out pages, out count)) 
        return null;

      // build statement and execute
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(build.Command), TABLE_NAME))
      {
        while (dr.Read())
        {
          dorCustomerBase d = new dorCustomerBase();
          // d is typed dorCustomerBase, so the base overload of Set runs and reads only the
          // columns in fields.
          Set(dr, d);
          l.Add(d);
        }
      }
      // A pages value of zero or less is passed through unchanged; otherwise it is recomputed from
      // the number of rows actually read.
      if (pages > 0)
        pages = build.CountPages(q, l.Count);
      return new dolRecord<dorCustomerBase>(l.ToArray(), pages, count);
    }
    #endregion
    #region Get
    /// <summary>
    /// Built on the first Get and reused by later calls on this instance that look up the same
    /// kind of key; a lookup by the other kind builds it anew.
    /// </summary>
    private SqlCommand cGET;
    /// <summary>
    ///   Gets a record based on a unique record identifier
    /// </summary>
    public dorCustomer Get(SqlDatabaseScope scope, Object ID, int dbv)
    {
      // An int key, such as 42, selects the ID column as SqlDbType.Int; any other type, such as a
      // Guid, selects SyncGuid as UniqueIdentifier.
      SqlDbType ptype = (ID is int ? SqlDbType.Int : SqlDbType.UniqueIdentifier);
      string field = (ID is int ? "ID" : "SyncGuid");

      // The cached command is rebuilt whenever the key type differs from the last call, so
      // alternating int and Guid lookups rebuild it each time.
      if (cGET == null || cGET.Parameters["@ID"].SqlDbType != ptype)
      {
        string fields;// columns to retrieve frm the database
        List<string> names = new List<string>();
        if (AppSettings.Database.DatabaseType == DatabaseType.PostgreSql)
        {
          names.Add("AutoID");
          names.Add("SyncGuid");
        }
        if (AppSettings.Database.DatabaseType == DatabaseType.SQLServerSynch)
        {
          names.Add("SyncGuid");
        }

        // On PostgreSql this gives "AutoID,SyncGuid," and on SQLServerSynch "SyncGuid,"; otherwise
        // it is an empty string with no trailing comma.
        fields = string.Join(",", names);
        if (fields.Length > 0)
          fields += ",";

        //start normal fields
        fields += " " + FIELDS_BASE;
        // start CUSTOMER specific fields area
        fields += FIELDS_CUSTOMER;
        // END CUSTOMER specific fields area
        cGET = scope.Database.GetSqlStringCommand("SELECT " + fields + " FROM Customer AS A WHERE (A.[" + field + "] = @ID)");
        cGET.Parameters.AddRange(new SqlParameter[] { new SqlParameter("@ID", ptype) });
      }
      // The dynamic cast picks the SetParamValue overload at run time from the actual type of ID.
      scope.Database.SetParamValue(cGET, "@ID", (dynamic)ID);
      dorCustomer d = null;
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cGET), TABLE_NAME))
      {
        // Only the first row is read; when none matches, d stays null and null is returned.
        if (dr.Read())
        {
          d = new dorCustomer();
          Set(dr, d);
        }
      }
      return d;
    }
    #endregion
    #region Set Methods
    /// <summary>
    ///   Sets the properties of the data object based on the current reader row.
    /// </summary>
    private static void Set(SmartDataReader reader, dorCustomerBase dataObject)
    {
			// AutoID is read on PostgreSql only, which matches the columns Select and Get add for
			// it.
			if (AppSettings.Database.DatabaseType == DatabaseType.PostgreSql)
			{
				dataObject.AutoID = reader.GetInt32("AutoID");
			}
      if (AppSettings.Database.DatabaseType == DatabaseType.PostgreSql || AppSettings.Database.DatabaseType == DatabaseType.SQLServerSynch)
      {
        // SyncGuid is read as text and parsed; Guid.Parse throws FormatException when the text is
        // not a valid GUID.
        dataObject.SyncGuid = Guid.Parse(reader.GetString("SyncGuid"));
      }
      //start normal fields
      dataObject.ID = reader.GetInt32("ID");
      dataObject.HQID = reader.GetInt32("HQID");
      dataObject.LastUpdated = reader.GetDateTime("LastUpdated");
      dataObject.AccountNumber = reader.GetString("AccountNumber");

      recContactName dtlName = dataObject.DetailName;
      dtlName.Title = reader.GetString("Title");
      dtlName.First = reader.GetString("FirstName");
      dtlName.Last = reader.GetString("LastName");

      dataObject.Company = reader.GetString("Company");
      dataObject.AccountTypeID = reader.GetInt32("AccountTypeID");
      dataObject.CreditLimit = reader.GetDecimal("CreditLimit");
      dataObject.AccountBalance = reader.GetDecimal("AccountBalance");
      dataObject.GlobalCustomer = reader.GetBoolean("GlobalCustomer");

      recAddress adr = dataObject.Address;
      adr.Address1 = reader.GetString("Address");
      adr.Address2 = reader.GetString("Address2");
      adr.City = reader.GetString("City");
      adr.State = reader.GetString("State");
      adr.Zip = reader.GetString("Zip");
      adr.Country = reader.GetString("Country");
      adr.Phone = reader.GetString("PhoneNumber");
      adr.Fax = reader.GetString("FaxNumber");
      adr.EMail = reader.GetString("EmailAddress");

      dataObject.StoreID = reader.GetInt32("StoreID");
      dataObject.CustomText1 = reader.GetString("CustomText1");
      dataObject.CustomText2 = reader.GetString("CustomText2");
      dataObject.CustomText3 = reader.GetString("CustomText3");
      dataObject.CustomText4 = reader.GetString("CustomText4");
      dataObject.CustomText5 = reader.GetString("CustomText5");

      dataObject.CustomNumber1 = reader.GetDouble("CustomNumber1");
      dataObject.CustomNumber2 = reader.GetDouble("CustomNumber2");
      dataObject.CustomNumber3 = reader.GetDouble("CustomNumber3");
      dataObject.CustomNumber4 = reader.GetDouble("CustomNumber4");
      dataObject.CustomNumber5 = reader.GetDouble("CustomNumber5");

      // The custom dates use GetNullDateTime and nullable properties, while LastUpdated above uses
      // GetDateTime.
      dataObject.CustomDate1 = reader.GetNullDateTime("CustomDate1");
      dataObject.CustomDate2 = reader.GetNullDateTime("CustomDate2");
      dataObject.CustomDate3 = reader.GetNullDateTime("CustomDate3");
      dataObject.CustomDate4 = reader.GetNullDateTime("CustomDate4");
      dataObject.CustomDate5 = reader.GetNullDateTime("CustomDate5");
    }
    /// <summary>
    ///   Sets the properties of the data object based on the current reader row.
    /// </summary>
    private static void Set(SmartDataReader reader, dorCustomer dataObject)
    {
      // The cast routes the call to the base overload so the shared columns are set first; the
      // lines below then add the columns from FIELDS_CUSTOMER.
      Set(reader, (dorCustomerBase)dataObject);

      // PriceA is passed as the default for this column.
      dataObject.PriceLevel = reader.GetEnum<CustomerPriceLevel>("PriceLevel", CustomerPriceLevel.PriceA);
      dataObject.CurrentDiscount = reader.GetSingle("CurrentDiscount");
      dataObject.PrimaryShipToID = reader.GetInt32("PrimaryShipToID");
      dataObject.ShippingServiceID = reader.GetInt32("DefaultShippingServiceID");
      dataObject.CashierID = reader.GetInt32("CashierID");
      dataObject.SalesRepID = reader.GetInt32("SalesRepID");
      dataObject.AssessFinanceCharges = reader.GetBoolean("AssessFinanceCharges");
      dataObject.LimitPurchase = reader.GetBoolean("LimitPurchase");
      dataObject.LayawayCustomer = reader.GetBoolean("LayawayCustomer");
      dataObject.Employee = reader.GetBoolean("Employee");
      dataObject.TaxExempt = reader.GetBoolean("TaxExempt");
      dataObject.TaxNumber = reader.GetString("TaxNumber");
      // Notes uses GetNullString, unlike the other text columns, which use GetString.
      dataObject.Notes = reader.GetNullString("Notes");
      dataObject.AccountOpened = reader.GetDateTime("AccountOpened");
      dataObject.LastClosingBalance = reader.GetDecimal("LastClosingBalance");
      dataObject.TotalSales = reader.GetDecimal("TotalSales");
      dataObject.TotalSavings = reader.GetDecimal("TotalSavings");
      dataObject.TotalVisits = reader.GetInt32("TotalVisits");
      dataObject.LastVisit = reader.GetNullDateTime("LastVisit");
      dataObject.LastStartingDate = reader.GetNullDateTime("LastStartingDate");
      dataObject.LastClosingDate = reader.GetNullDateTime("LastClosingDate");
    }
    #endregion
  }
}
