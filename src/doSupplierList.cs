/*
 * Defines the SupplierList record, which links an item to a supplier with reorder and cost data,
 * and reads and writes it. Get finds a row either by ID or by the item and supplier pair. Update
 * dispatches to Insert or Modify according to the record's RecState, and all reads go through
 * ParseRecord. Each command is built on first use, kept in an instance field and reused with fresh
 * parameter values. The DBTimeStamp column is carried in TimeStamp and supports the optimistic
 * concurrency check in Modify.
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
  /// Data object for table 'SupplierList'
  /// </summary>
  [Serializable]
  public class dorSupplierList : dorBase {
    /// <summary>
    /// Row version read from DBTimeStamp. Modify compares it against the database when concurrency
    /// is requested. Insert and Modify both refresh it from the database after writing.
    /// </summary>
    public byte[] TimeStamp;

    /// <summary>
    /// ItemID (read/write)
    /// </summary>
    public int ItemID { get; set; }

    /// <summary>
    /// SupplierID (read/write)
    /// </summary>
    public int SupplierID { get; set; }

    /// <summary>
    /// ReorderNumber (read/write)
    /// </summary>
    public string ReorderNumber { get; set; }

    /// <summary>
    /// MasterPackQuantity (read/write)
    /// </summary>
    public int MasterPackQuantity { get; set; }

    /// <summary>
    /// MinimumOrder (read/write)
    /// </summary>
    public double MinimumOrder { get; set; }

    /// <summary>
    /// Cost (read/write)
    /// </summary>
    public Decimal Cost { get; set; }

    /// <summary>
    /// TaxRate (read/write)
    /// </summary>
    public double TaxRate { get; set; }
  }


  /// <summary>
  /// Data object for table 'SupplierList'
  /// </summary>
  public class doSupplierList : doBase {
    /// <summary>
    /// Table name in database
    /// </summary>
    public const string TABLE_NAME = "SupplierList";
    /// <summary>
    /// ID of table in database
    /// </summary>
    public const int TABLE_ID = 951001052;
    /// <summary>
    /// Select list for default list selections (for AutoMap fill).
    /// </summary>
    public const string LIST_SELECT = "A.ID, A.ItemID, A.SupplierID, A.ReorderNumber, "
      + "A.MasterPackQuantity, A.MinimumOrder, A.Cost, A.TaxRate, A.DBTimeStamp";

    public override bool Cacheable { get { return true; } }
    
    private SqlCommand cmdGetById = null;
    /// <summary>
    /// Returns null when no row has that ID.
    /// </summary>
    public dorSupplierList Get (SqlDatabaseScope scope, int ID) {
      if (this.cmdGetById == null) {
        this.cmdGetById = scope.Database.GetSqlStringCommand("SELECT A.ID, A.ItemID, A.SupplierID, A.ReorderNumber, "
          + "A.MasterPackQuantity, A.MinimumOrder, A.Cost, A.TaxRate, A.DBTimeStamp "
          + "FROM SupplierList AS A WHERE (A.ID = @ID) ");
        this.cmdGetById.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ID", SqlDbType.Int)});
      }
      scope.Database.SetParamValue(this.cmdGetById, "@ID", ID);
      dorSupplierList dor = null;
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(this.cmdGetById), doSupplierList.TABLE_NAME)) {
        if (dr.Read()) {
          dor = new dorSupplierList();
          ParseRecord(dr, dor);
        }
      }
      return dor;
    }

    private SqlCommand cmdSelect = null;
    /// <summary>
    /// Looks up the row for one item and supplier pair. Returns null if there is none, and if
    /// several rows match, only the first is read.
    /// </summary>
    public dorSupplierList Get (SqlDatabaseScope scope, int itemID, int supplierID) {
      if (this.cmdSelect == null) {
        this.cmdSelect = scope.Database.GetSqlStringCommand("SELECT A.ID, A.ItemID, A.SupplierID, A.ReorderNumber, "
          + "A.MasterPackQuantity, A.MinimumOrder, A.Cost, A.TaxRate, A.DBTimeStamp "
          + "FROM SupplierList AS A WHERE (A.ItemID = @ItemID AND A.SupplierID = @SupplierID) ");
        this.cmdSelect.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ItemID", SqlDbType.Int), new SqlParameter("@SupplierID", SqlDbType.Int)});
      }
      scope.Database.SetParamValue(this.cmdSelect, "@ItemID", itemID);
      scope.Database.SetParamValue(this.cmdSelect, "@SupplierID", supplierID);
      dorSupplierList dor = null;
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(this.cmdSelect), doSupplierList.TABLE_NAME)) {
        if (dr.Read()) {
          dor = new dorSupplierList();
          ParseRecord(dr, dor);
        }
      }
      return dor;
    }

    /// <summary>
    /// Open a current data reader and fill the appropriate Doc record fields.
    /// </summary>
    /// <param name="dr">The data reader assumed positioned on the next record.</param>
    public static void ParseRecord (SmartDataReader dr, dorSupplierList dor) {
        // The caller must have called Read and received true. TimeStamp is filled from the
        // DBTimeStamp column.
        dor.ID = dr.GetInt32("ID");
        dor.ItemID = dr.GetInt32("ItemID");
        dor.SupplierID = dr.GetInt32("SupplierID");
        dor.ReorderNumber = dr.GetString("ReorderNumber");
        dor.MasterPackQuantity = dr.GetInt32("MasterPackQuantity");
        dor.MinimumOrder = dr.GetDouble("MinimumOrder");
        dor.Cost = dr.GetDecimal("Cost");
        dor.TaxRate = dr.GetDouble("TaxRate");
        dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
    }

    /// <summary>
    /// New records are inserted and Modified records are updated. Any other state falls through the
    /// switch and nothing is written.
    /// </summary>
    public void Update (SqlDatabaseScope scope, dorSupplierList dor, bool concurrency) {
      switch (dor.RecState) {
        case DataRecState.New :
          Insert(scope, dor);
          break;
        case DataRecState.Modified :
          Modify(scope, dor, concurrency);
          break;
      }
    }

    private SqlCommand cmdInsert = null;
    public void Insert (SqlDatabaseScope scope, dorSupplierList dor) {
      if (this.cmdInsert == null) {
        // The INSERT sets neither ID nor DBTimeStamp. The trailing SELECT, keyed on
        // SCOPE_IDENTITY, reads back both values the database generated for this row.
        this.cmdInsert = scope.Database.GetSqlStringCommand("INSERT INTO SupplierList ( "
          + "ItemID, SupplierID, ReorderNumber, MasterPackQuantity, MinimumOrder, Cost, TaxRate ) "
          + "VALUES (@ItemID, @SupplierID, @ReorderNumber, @MasterPackQuantity, @MinimumOrder, @Cost, @TaxRate ); SELECT ID, DBTimeStamp "
          + "FROM SupplierList WHERE (ID = SCOPE_IDENTITY())");
          // @ItemID and @SupplierID are added here because only the insert writes those columns.
          // AddInsertParams adds the columns shared with the update.
          this.cmdInsert.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ItemID", SqlDbType.Int), new SqlParameter("@SupplierID", SqlDbType.Int)});
          AddInsertParams(this.cmdInsert);
      }
      SmartCommand smartCommand = new SmartCommand(this.cmdInsert);
      smartCommand.SetParamValue("@ItemID", dor.ItemID);
      smartCommand.SetParamValue("@SupplierID", dor.SupplierID);
      AddInsertValues(smartCommand, dor);
      // Copies the generated ID and timestamp into dor before AcceptChanges is called on it.
      using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(this.cmdInsert), doSupplierList.TABLE_NAME)) {
        dataReader.TestConcurrency(true);
        dor.ID = dataReader.GetInt32("ID");
        dor.TimeStamp = dataReader.GetTimeStamp("DBTimeStamp");
      }
      dor.AcceptChanges();
      return;
    }

    private SqlCommand cmdUpdate = null;
    /// <summary>
    /// Only ReorderNumber, MasterPackQuantity, MinimumOrder, Cost and TaxRate are written. ItemID
    /// and SupplierID keep their stored values.
    /// </summary>
    public void Modify (SqlDatabaseScope scope, dorSupplierList dor, bool concurrency) {
      if (this.cmdUpdate == null) {
        // With concurrency false, @TimeStamp is NULL, so IsNull(@TimeStamp, DBTimeStamp) compares
        // the column with itself and the row is updated whatever its version. With concurrency
        // true, the stored TimeStamp must equal the current DBTimeStamp, otherwise no row is
        // changed.
        this.cmdUpdate = scope.Database.GetSqlStringCommand("UPDATE SupplierList SET ReorderNumber = @ReorderNumber, "
          + "MasterPackQuantity = @MasterPackQuantity, MinimumOrder = @MinimumOrder, Cost = @Cost, TaxRate = @TaxRate "
          + "WHERE (ID = @ID) AND (DBTimeStamp = IsNull(@TimeStamp, DBTimeStamp)); SELECT DBTimeStamp "
          + "FROM SupplierList WHERE (ID = @ID)");
          // @ID and @TimeStamp are added here because only the update uses them.
          this.cmdUpdate.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ID", SqlDbType.Int), new SqlParameter("@TimeStamp", SqlDbType.Timestamp)});
          AddUpdateParams(this.cmdUpdate);
      }
      SmartCommand smartCommand = new SmartCommand(this.cmdUpdate);
      smartCommand.SetParamValue("@ID", dor.ID);
      smartCommand.SetParamNullValue("@TimeStamp", concurrency ? dor.TimeStamp : null);
      AddUpdateValues(smartCommand, dor);
      // The trailing SELECT returns the row's current DBTimeStamp whether or not the UPDATE
      // matched a row, and that value replaces dor.TimeStamp.
      using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(this.cmdUpdate), doSupplierList.TABLE_NAME)) {
        dataReader.TestConcurrency(true);
        dor.TimeStamp = dataReader.GetTimeStamp("DBTimeStamp");
      }
      dor.AcceptChanges();
      return;
    }

    private static void AddInsertParams (SqlCommand cmd) {
      // ReorderNumber is limited to 25 characters. MinimumOrder and TaxRate map double to Float,
      // and Cost maps Decimal to Money.
      cmd.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ReorderNumber", SqlDbType.NVarChar, 25), new SqlParameter("@MasterPackQuantity", SqlDbType.Int), new SqlParameter("@MinimumOrder", SqlDbType.Float), new SqlParameter("@Cost", SqlDbType.Money), new SqlParameter("@TaxRate", SqlDbType.Float)});
    }

    private static void AddInsertValues (SmartCommand cmd, dorSupplierList dor) {
      cmd.SetParamValue("@ReorderNumber", dor.ReorderNumber);
      cmd.SetParamValue("@MasterPackQuantity", dor.MasterPackQuantity);
      cmd.SetParamValue("@MinimumOrder", dor.MinimumOrder);
      cmd.SetParamValue("@Cost", dor.Cost);
      cmd.SetParamValue("@TaxRate", dor.TaxRate);
    }

    private static void AddUpdateParams (SqlCommand cmd) {
      // Same parameter set as AddInsertParams, but created separately because a SqlParameter
      // cannot belong to two commands' parameter collections.
      cmd.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ReorderNumber", SqlDbType.NVarChar, 25), new SqlParameter("@MasterPackQuantity", SqlDbType.Int), new SqlParameter("@MinimumOrder", SqlDbType.Float), new SqlParameter("@Cost", SqlDbType.Money), new SqlParameter("@TaxRate", SqlDbType.Float)});
    }

    /// <summary>
    /// Mirrors AddInsertValues. Every value is set again on each call because the command object is
    /// shared between calls.
    /// </summary>
    private static void AddUpdateValues (SmartCommand cmd, dorSupplierList dor) {
      cmd.SetParamValue("@ReorderNumber", dor.ReorderNumber);
      cmd.SetParamValue("@MasterPackQuantity", dor.MasterPackQuantity);
      cmd.SetParamValue("@MinimumOrder", dor.MinimumOrder);
      cmd.SetParamValue("@Cost", dor.Cost);
      cmd.SetParamValue("@TaxRate", dor.TaxRate);
    }
  }


}
