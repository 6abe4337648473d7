/*
 * Defines the supplier record types and loads suppliers from the Supplier table. Select returns a
 * page of dorSupplierBase records shaped by an rrTableQuery. Get returns one dorSupplier by ID,
 * using a command built once and kept on the instance. Both paths map rows through the shared
 * AddDor, so the column-to-field mapping is kept in one place. doaSupplier wraps a dorSupplier
 * through doaBase.
 */
namespace MELDADEX.RMS.DB {
  using System;
  using System.Data;
  using System.Data.SqlClient;
  using System.Text;
  using System.Collections.Generic;
  using MELDADEX.APP.Core;
  using MELDADEX.APP.DB;
  using MELDADEX.APP.Common;

  /// <summary>
  /// Data object for table 'Supplier'
  /// </summary>
  [Serializable]
  public class dorSupplierBase : dorBase {
    /// <summary>
    /// Code
    /// </summary>
	private string _code = string.Empty;
    /// <summary>
    /// Every assignment passes through NotNullText, including the one AddDor makes from the Code
    /// column.
    /// </summary>
    public string Code { 
      get { return _code; }
      set {
        _code = NotNullText(value);
      }
    }
    
    /// <summary>
    /// HQID (read/write)
    /// </summary>
    public int HQID { get; set; }

    /// <summary>
    /// LastUpdated (read/write)
    /// </summary>
    public DateTime LastUpdated { get; set; }

    /// <summary>
    /// SupplierName (read/write)
    /// </summary>
    public string Name { get; set; }
    
    /// <summary>
    /// Contact (read/write)
    /// </summary>
    public string Contact { get; set; }
    
    /// <summary>
    /// CurrencyID (read/write)
    /// </summary>
    public int CurrencyID { get; set; }

    /// <summary>
    /// Address.
    /// </summary>
    private recAddress _adrress = new recAddress();
    /// <summary>
    /// There is no setter, so callers fill the address by setting members on the object returned
    /// here, as AddDor does.
    /// </summary>
    public recAddress Address { get { return _adrress; } }
    
  }

  [Serializable]
  public class dorSupplier : dorSupplierBase {
  }
  
  [Serializable]
  public class doaSupplier : doaBase<dorSupplier> {
    public doaSupplier (dorSupplier dor) : base(dor) { }
  }

  /// <summary>
  /// Data object for table 'Supplier'
  /// </summary>
  public class doSupplier : doBase {
    /// <summary>
    /// Table name in database
    /// </summary>
    public const string TABLE_NAME = "Supplier";
    /// <summary>
    /// ID of table in database
    /// </summary>
    public const int TABLE_ID = 951001050;

    /// <summary>
    /// Same columns as the SQL in Get, so AddDor can read rows from either query.
    /// </summary>
    private const string SELECT_LIST =
      "A.ID, A.HQID, A.LastUpdated, A.Code, A.SupplierName, A.ContactName, A.CurrencyID, "
      + "A.Address1, A.Address2, A.City, A.State, A.Zip, A.Country, "
      + "A.PhoneNumber, A.FaxNumber, A.EmailAddress";

    /// <summary>
    /// The builder is told whether this is a list request, meaning an ID of 0 or below. BuildPaging
    /// fills pageCount and recordCount. When it returns false, this method returns null instead of
    /// an empty list, so callers must check for null. The rows are built as dorSupplierBase, not
    /// dorSupplier.
    /// </summary>
    public static dolRecord<dorSupplierBase> Select (SqlDatabaseScope scope, rrTableQuery query, int ID, string param) {
      rrSelectQuery selectCommand = new rrSelectQuery(doSupplier.SELECT_LIST);
      TableSelectBuilder b = new TableSelectBuilder(scope, query, (ID <= 0));

      int pageCount;
      int recordCount;
      if (!b.BuildPaging(selectCommand, ID, param, out pageCount, out recordCount)) {
        return null;
      }

      List<dorSupplierBase> dors = new List<dorSupplierBase>();
      dorSupplierBase dor;
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(b.Command), doSupplier.TABLE_NAME)) {
        while (dr.Read()) {
          dor = new dorSupplierBase();
          AddDor(dr, dor);
          dors.Add(dor);
        }
      }
      // The page count is recalculated from the number of rows read only when BuildPaging reported
      // at least one page. A count of 0 passes through unchanged.
      if (pageCount > 0) {
        pageCount = b.CountPages(selectCommand, dors.Count);
      }
      return new dolRecord<dorSupplierBase>(dors.ToArray(), pageCount, recordCount);
    }

    private SqlCommand cmdGetById = null;
    /// <summary>
    /// Returns null when no row has that ID. Only the first row read is mapped.
    /// </summary>
    public dorSupplier Get (SqlDatabaseScope scope, int ID) {
      if (this.cmdGetById == null) {
        this.cmdGetById = scope.Database.GetSqlStringCommand("SELECT A.ID, A.HQID, A.LastUpdated, A.Code, A.SupplierName, "
          + "A.ContactName, A.CurrencyID, A.Address1, A.Address2, A.City, A.State, A.Zip, A.Country, A.PhoneNumber, A.FaxNumber, A.EmailAddress "
          + "FROM Supplier AS A WHERE (A.ID = @ID)");
        this.cmdGetById.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ID", SqlDbType.Int)});
      }
      scope.Database.SetParamValue(this.cmdGetById, "@ID", ID);
      dorSupplier dor = null;
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(this.cmdGetById), doSupplier.TABLE_NAME)) {
        if (dr.Read()) {
          dor = new dorSupplier();
          AddDor(dr, dor);
        }
      }
      return dor;
    }

    /// <summary>
    /// The reader must already be on a row. The SupplierName and ContactName columns map to the
    /// Name and Contact fields.
    /// </summary>
    private static void AddDor (SmartDataReader dr, dorSupplierBase dor) {
        dor.ID = dr.GetInt32("ID");
        dor.HQID = dr.GetInt32("HQID");
        dor.LastUpdated = dr.GetDateTime("LastUpdated");
        dor.Code = dr.GetString("Code");
        dor.Name = dr.GetString("SupplierName");
        dor.Contact = dr.GetString("ContactName");
        dor.CurrencyID = dr.GetInt32("CurrencyID");
        recAddress address = dor.Address;
        address.Address1 = dr.GetString("Address1");
        address.Address2 = dr.GetString("Address2");
        address.City = dr.GetString("City");
        address.State = dr.GetString("State");
        address.Zip = dr.GetString("Zip");
        address.Country = dr.GetString("Country");
        address.Phone = dr.GetString("PhoneNumber");
        address.Fax = dr.GetString("FaxNumber");
        address.EMail = dr.GetString("EmailAddress");
    }
  }


}
