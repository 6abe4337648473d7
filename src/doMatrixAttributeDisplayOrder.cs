/*
 * Reads and inserts rows of the MatrixAttributeDisplayOrder table, mapping each row to a
 * dorMatrixAttributeDisplayOrder record. Select returns every row for one ItemClassID. Insert
 * writes one record and copies the database-generated ID back into it. Both build their SQL
 * command on the first call, keep it in an instance field and only refresh parameter values on
 * later calls, so an instance keeps using the command built from the first scope's Database.
 * AddDor is the one place where column names are matched to record fields.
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
  /// Data object for table 'MatrixAttributeDisplayOrder'
  /// </summary>
  public class doMatrixAttributeDisplayOrder : doBase {
    /// <summary>
    /// Table name in database
    /// </summary>
    public const string TABLE_NAME = "MatrixAttributeDisplayOrder";
    /// <summary>
    /// Select list for default list selections (for AutoMap fill).
    /// </summary>
    public const string LIST_SELECT = "A.ID, A.HQID, A.ItemClassID, A.Dimension, A.Attribute, A.Code, "
      + "A.DisplayOrder, A.Inactive";

    public override bool Cacheable { get { return true; } }

    /// <summary>
    /// Copies the current reader row into dor, so the reader must already be positioned by a
    /// successful Read. DisplayOrder is read with GetNullInt32, which lets a NULL column reach the
    /// record as null.
    /// </summary>
    private static void AddDor(SmartDataReader dr, dorMatrixAttributeDisplayOrder dor) {
      dor.ID = dr.GetInt32("ID");
      dor.HQID = dr.GetInt32("HQID");
      dor.ItemClassID = dr.GetInt32("ItemClassID");
      dor.Dimension = dr.GetInt32("Dimension");
      dor.Attribute = dr.GetString("Attribute");
      dor.Code = dr.GetString("Code");
      dor.DisplayOrder = dr.GetNullInt32("DisplayOrder");
      dor.Inactive = dr.GetBoolean("Inactive");
    }

    private SqlCommand cmdList = null;
    /// <summary>
    /// Retrieve all records for a given itemClassID. Intended for caching in standard modules.
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="ID"></param>
    public dorMatrixAttributeDisplayOrder[] Select (SqlDatabaseScope scope, int ID) {
        List<dorMatrixAttributeDisplayOrder> dors = null;
        if (cmdList == null) {
          cmdList = scope.Database.GetSqlStringCommand("SELECT A.ID, A.HQID, A.ItemClassID, A.Dimension, A.Attribute, A.Code, "
            + "A.DisplayOrder, A.Inactive "
            + "FROM MatrixAttributeDisplayOrder AS A WHERE (A.ItemClassID = @ID)"
            );
          cmdList.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ID", SqlDbType.Int)});
        }
        scope.Database.SetParamValue(cmdList, "@ID", ID);
        // An item class with no rows gives an empty array, not null.
        dors = new List<dorMatrixAttributeDisplayOrder>();
        dorMatrixAttributeDisplayOrder dor;
        // The using block disposes the reader even if mapping a row throws.
        using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cmdList), doMatrixAttributeDisplayOrder.TABLE_NAME)) {
          while (dr.Read()) {
            dor = new dorMatrixAttributeDisplayOrder();
            AddDor(dr, dor);
            dors.Add(dor);
          }
        }
        return dors.ToArray();
      }

    private SqlCommand cmdInsert = null;
    /// <summary>
    /// Insert a MatrixAttributeDisplayOrder record.
    /// </summary>
    /// <param name="scope"></param>
    /// <param name="dor"></param>
    public void Insert (SqlDatabaseScope scope, dorMatrixAttributeDisplayOrder dor) {
      if (this.cmdInsert == null) {
        // HQID is written as the literal 0 and is not taken from dor. The trailing SELECT is keyed
        // on SCOPE_IDENTITY, so it returns the ID generated by this INSERT and not one generated
        // in another scope, such as a trigger.
        this.cmdInsert = scope.Database.GetSqlStringCommand("INSERT INTO MatrixAttributeDisplayOrder ( "
          + "HQID, ItemClassID, Dimension, Attribute, Code, DisplayOrder, Inactive ) "
          + "VALUES (0, @ItemClassID, @Dimension, @Attribute, @Code, @DisplayOrder, @Inactive ); SELECT ID FROM MatrixAttributeDisplayOrder "
          + "WHERE (ID = SCOPE_IDENTITY())");
          AddInsertParams(this.cmdInsert);
      }
      // The wrapper is given the cached command, and the cached command itself is executed below,
      // so the values set through the wrapper must end up on it.
      SmartCommand smartCommand = new SmartCommand(this.cmdInsert);
      AddInsertValues(smartCommand, dor);
      // The row returned by the trailing SELECT supplies the new ID, which is copied into dor
      // before AcceptChanges is called.
      using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(this.cmdInsert), doMatrixAttributeDisplayOrder.TABLE_NAME)) {
        dataReader.TestConcurrency(true);
        dor.ID = dataReader.GetInt32("ID");
      }
      dor.AcceptChanges();
      return;
    }

    private static void AddInsertParams (SqlCommand cmd) {
      // The explicit sizes limit Attribute to 30 characters and Code to 5 characters when sent.
      cmd.Parameters.AddRange(new SqlParameter[]{new SqlParameter("@ItemClassID", SqlDbType.Int), new SqlParameter("@Dimension", SqlDbType.Int), new SqlParameter("@Attribute", SqlDbType.NVarChar, 30), new SqlParameter("@Code", SqlDbType.NVarChar, 5), new SqlParameter("@DisplayOrder", SqlDbType.Int), new SqlParameter("@Inactive", SqlDbType.Bit)});
    }

    private static void AddInsertValues (SmartCommand cmd, dorMatrixAttributeDisplayOrder dor) {
      cmd.SetParamValue("@ItemClassID", dor.ItemClassID);
      cmd.SetParamValue("@Dimension", dor.Dimension);
      cmd.SetParamValue("@Attribute", dor.Attribute);
      cmd.SetParamValue("@Code", dor.Code);
      // SetParamNullValue is used because DisplayOrder is the one nullable field here.
      cmd.SetParamNullValue("@DisplayOrder", dor.DisplayOrder);
      cmd.SetParamValue("@Inactive", dor.Inactive);
    }
  }


}
