/*
 * Loads Store rows as dorStore records, either one store by ID or a list shaped by an
 * rrTableQuery. The column list is fixed here. TableSelectBuilder completes and holds the command,
 * and each returned row is mapped to a record by hand. The result always comes back wrapped in a
 * dolRecord.
 */
namespace MELDADEX.RMS.DB {
  using System.Data;
  using System.Data.SqlClient;
  using System.Text;
  using System.Collections.Generic;
  using MELDADEX.APP.Core;
  using MELDADEX.APP.DB;
  using MELDADEX.APP.Common;

  /// <summary>
  /// Data object for table 'Store'
  /// </summary>
  public class doStore : doBase {
    /// <summary>
    /// Table name in database
    /// </summary>
    public const string TABLE_NAME = "Store";
    /// <summary>
    /// ID of table in database
    /// </summary>
    public const int TABLE_ID = 951001008;

    private const string SELECT_LIST 
      = "SELECT A.ID, A.StoreCode, A.Name, A.Region, A.Address1, A.Address2, A.City, A.State, A.Zip, A.Country, A.PhoneNumber, A.FaxNumber";

    /// <summary>
    /// A null query is replaced with a default one over the Store table, keyed on ID. An ID of 0 or
    /// below, for example -1, builds a list select. A positive ID, for example 42, builds a
    /// single-record select. If no rows match, the result is an empty dolRecord.
    /// </summary>
    public static dolRecord<dorStore> Select (SqlDatabaseScope scope,  rrTableQuery query, int ID, string param) {
      if (query == null) {
        query = new rrTableQuery(doStore.TABLE_NAME, "ID");
      }
      rrSelectQuery selectCommand = new rrSelectQuery(doStore.SELECT_LIST);
      TableSelectBuilder b = new TableSelectBuilder(scope, query, ID);
      if (ID <= 0) {
        b.BuildSelect(selectCommand);
      } else {
        b.BuildSingle(selectCommand, ID);
      }
      List<dorStore> dors = new List<dorStore>();
      dorStore dor;
      using (SmartDataReader dr = new SmartDataReader(scope.Database.ExecuteReader(b.Command), doStore.TABLE_NAME)) {
        while (dr.Read()) {
          dor = new dorStore();
          dor.ID = dr.GetInt32("ID");
          // The database column is StoreCode, but the record field is Code.
          dor.Code = dr.GetString("StoreCode");
          dor.Name = dr.GetString("Name");
          dor.Region = dr.GetString("Region");
          // Address has no setter, so its members are filled through the object it returns.
          recAddress address = dor.Address;
          address.Address1 = dr.GetString("Address1");
          address.Address2 = dr.GetString("Address2");
          address.City = dr.GetString("City");
          address.State = dr.GetString("State");
          address.Zip = dr.GetString("Zip");
          address.Country = dr.GetString("Country");
          address.Phone = dr.GetString("PhoneNumber");
          address.Fax = dr.GetString("FaxNumber");
          dors.Add(dor);
        }
      }
      return new dolRecord<dorStore>(dors.ToArray());
    }

  }


}
