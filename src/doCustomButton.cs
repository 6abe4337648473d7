/*
 * Reads and writes rows of the CustomButtons table for dorCustomButton records. Get loads every
 * row, ordered by Number, into an array. Update looks at the record's RecState and sends it to
 * Remove, Create or Modify. Each of these builds its SQL command on first use, keeps it in a field
 * of this instance and sets fresh parameter values on each call. Delete and update match both ID
 * and the DBTimeStamp read earlier. Insert and update share one parameter list, declared by
 * addInsertParameters and filled by addInsertValues.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
  /// <summary>
  /// missing documentation
  /// </summary>
  public class doCustomButton : doBase
  {
    #region Fields
    /// <summary>
    /// missing documentation
    /// </summary>
    public new const string TABLE_NAME = "CustomButtons"; 
    /// <summary>
    /// Built from the scope given on the first delete and reused by later calls on this instance,
    /// whatever scope they pass; cINS and cUPD follow the same rule for insert and update.
    /// </summary>
    private SqlCommand cDEL;
    private SqlCommand cINS;
    private SqlCommand cUPD;
    #endregion
    #region Get
    /// <summary>
    /// Returns the list of buttons
    /// </summary>
    public dorCustomButton[] Get(SqlDatabaseScope scope)
    {
      List<dorCustomButton> l = new List<dorCustomButton>();
      dorCustomButton d;
      // Rows come back sorted by Number, and an empty table gives an empty array, not null.
      SqlCommand c = scope.Database.GetSqlStringCommand("SELECT ID, DBTimeStamp, Number, Caption, Command, Description, Picture, Style, HQID, MaskColor, UseMask FROM CustomButtons ORDER BY Number ");
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(c), TABLE_NAME))
      {
        while (dr.Read())
        {
          d = new dorCustomButton();
          d.ID = dr.GetInt32("ID");
          d.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
          d.Number = dr.GetInt32("Number");
          d.Caption = dr.GetString("Caption");
          d.Command = dr.GetString("Command");
          d.Description = dr.GetString("Description");
          d.Style = dr.GetInt32("Style");
          d.HQID = dr.GetInt32("HQID");
          d.MaskColor = dr.GetInt32("MaskColor");
          d.UseMask = dr.GetBoolean("UseMask");
          d.Picture = dr.GetBytes("Picture");
          l.Add(d);
        }
      }
      return l.ToArray();
    }
    #endregion
    #region Update
    private void Remove(SqlDatabaseScope scope, dorCustomButton dor)
    {
      if (cDEL == null)
      {
        // Matching on DBTimeStamp as well as ID means that a row changed since it was read, and so
        // given a new rowversion, matches nothing and is not deleted.
        cDEL = scope.Database.GetSqlStringCommand("DELETE FROM CustomButtons WHERE (ID = @ID) AND (DBTimeStamp = @TimeStamp)");
        cDEL.Parameters.AddRange(new SqlParameter[] { new SqlParameter("@ID", SqlDbType.Int), new SqlParameter("@TimeStamp", SqlDbType.Timestamp) });
      }
      SmartCommand c = new SmartCommand(cDEL);
      c.SetParamValue("@ID", dor.ID);
      c.SetParamNullValue("@TimeStamp", dor.TimeStamp);
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cDEL), TABLE_NAME))
      {
        dr.TestConcurrency(false);
      }
    }
    private void Create(SqlDatabaseScope scope, dorCustomButton dor)
    {
      if (cINS == null)
      {
        // ID and DBTimeStamp are not in the column list, so the database supplies both.
        cINS = scope.Database.GetSqlStringCommand("INSERT INTO CustomButtons ( Number, Caption, Command, Description, Picture, HQID, Style, MaskColor, UseMask) VALUES (@Number, @Caption, @Command, @Description, @Picture, @HQID, @Style, @MaskColor, @UseMask)");
        // This only declares the parameters. addInsertValues, called below, supplies their values
        // on every call.
        addInsertParameters(cINS);
      }
      SmartCommand c = new SmartCommand(cINS);
      addInsertValues(c, dor);
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cINS), TABLE_NAME))
      {
        dr.TestConcurrency(false);
      }
      // Reached only after the insert and its concurrency check return; Modify does the same.
      dor.AcceptChanges();
    }
    private void Modify(SqlDatabaseScope scope, dorCustomButton dor)
    {
      if (cUPD == null)
      {
        // Same timestamp guard as the delete. The SET list reuses the insert parameters declared
        // by addInsertParameters.
        cUPD = scope.Database.GetSqlStringCommand("UPDATE CustomButtons SET Number = @Number, Caption = @Caption, Command = @Command, Description = @Description, Picture = @Picture, HQID = @HQID, Style = @Style, MaskColor = @MaskColor, UseMask = @UseMask WHERE (ID = @ID) AND (DBTimeStamp = @TimeStamp)");
        // Parameters are matched by name, so adding @ID and @TimeStamp before the SET parameters
        // is fine.
        cUPD.Parameters.AddRange(new SqlParameter[] { new SqlParameter("@ID", SqlDbType.Int), new SqlParameter("@TimeStamp", SqlDbType.Timestamp) });
        addInsertParameters(cUPD);
      }
      SmartCommand c = new SmartCommand(cUPD);
      c.SetParamValue("@ID", dor.ID);
      c.SetParamNullValue("@TimeStamp", dor.TimeStamp);
      addInsertValues(c, dor);
      using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(cUPD), TABLE_NAME))
      {
        dr.TestConcurrency(false);
      }
      dor.AcceptChanges();
    }
    /// <summary>
    /// Writes changes to the database
    /// </summary>
    public void Update(SqlDatabaseScope scope, dorCustomButton dor)
    {
      // Deleted, New and Modified each go to one handler; any other state writes nothing.
      switch (dor.RecState)
      {
        case DataRecState.Deleted:
          Remove(scope, dor);
          break;
        case DataRecState.New:
          Create(scope, dor);
          break;
        case DataRecState.Modified:
          Modify(scope, dor);
          break;
        default:
          break;
      }
    }
    private static void addInsertParameters(SqlCommand command)
    {
      // Caption and Description are declared as NVarChar(50), Command as NVarChar(255), Picture as
      // Image and UseMask as Bit. Each name must match the SQL text of both INSERT and UPDATE and
      // the names set in addInsertValues.
      command.Parameters.AddRange(new SqlParameter[] { new SqlParameter("@Number", SqlDbType.Int), new SqlParameter("@Caption", SqlDbType.NVarChar, 50), new SqlParameter("@Command", SqlDbType.NVarChar, 255), new SqlParameter("@Description", SqlDbType.NVarChar, 50), new SqlParameter("@Picture", SqlDbType.Image), new SqlParameter("@HQID", SqlDbType.Int), new SqlParameter("@Style", SqlDbType.Int), new SqlParameter("@MaskColor", SqlDbType.Int), new SqlParameter("@UseMask", SqlDbType.Bit) });
    }
    private static void addInsertValues(SmartCommand c, dorCustomButton dor)
    {
      // Fills all nine shared parameters; Picture goes through SetParamNullValue, the same call
      // used for the byte-array timestamp.
      c.SetParamValue("@Number", dor.Number);
      c.SetParamValue("@Caption", dor.Caption);
      c.SetParamValue("@Command", dor.Command);
      c.SetParamValue("@Description", dor.Description);
      c.SetParamNullValue("@Picture", dor.Picture);
      c.SetParamValue("@HQID", dor.HQID);
      c.SetParamValue("@Style", dor.Style);
      c.SetParamValue("@MaskColor", dor.MaskColor);
      c.SetParamValue("@UseMask", dor.UseMask);
    }
    #endregion
  }
}
