/*
 * Reads and writes cashier rows in SQL Server and keeps each cashier's login-role row in step with
 * them. The read paths (Select, Login, Get, GetManagerRoleNotAssignedCashiers) map reader columns
 * into records through FillDataRecord, and Get also runs Fill to add the role columns that only
 * its own query returns. Writes go through the public Update, which picks Insert or the private
 * Update from the record's state. Both write the cashier row first and the login-role row second,
 * because the login-role row needs the cashier ID. Instance commands are built on first use and
 * then reused with only their parameter values reset, while a few static helpers open their own
 * connection from a connection string instead of using a scope.
 */
namespace MELDADEX.RMS.DB
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using MELDADEX.APP.Core;
	using MELDADEX.APP.Core.Shared;
	using MELDADEX.APP.Core.Shared.Contracts;
	using MELDADEX.APP.DB;
	using MELDADEX.RMS.Common;
	
	/// <summary>
	/// This object represents the properties and methods of a Cashier.
	/// </summary>
	public class doCashiers : doBase
	{
		/// <summary>
		/// The name used for the table
		/// </summary>
		public const string TABLE_NAME = "Cashier";

		/// <summary>
		/// The id used for the table
		/// </summary>
		public const int TABLE_ID = 101101018;

		/// <summary>
		/// Columns read by Select; the names must match the ones read in its loop (ID, Number,
		/// Name, HQID).
		/// </summary>
		private const string SELECT_FIELDS = "A.ID, A.Number, A.Name, A.HQID";

		/// <summary>
		/// True once any of the four cached commands has been built on this instance, that is,
		/// after its first Get, Insert, private Update or Delete; a fresh instance reports false.
		/// </summary>
		public override bool Cacheable
		{
			get
			{
				return (this.selectCmd != null ||
						this.insertCmd != null ||
						this.updateCmd != null ||
						this.deleteCmd != null);
			}
		}

		//--------------------------------------

		#region GetData
		
		private SqlCommand selectCmd;
		
		/// <summary>
		/// Select one or more records from the table Cashier.
		/// </summary>
		public static dolRecord<dorCashiers> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
		{
			// With no query supplied, a default query on the Cashier table keyed by "ID" and
			// "Code" is used.
			if (query == null)
				query = new rrTableQuery(TABLE_NAME, "ID", "Code");
			rrSelectQuery selectSql = new rrSelectQuery(SELECT_FIELDS);
			TableSelectBuilder tsb = new TableSelectBuilder(scope, query, ID);
			List<dorCashiers> list = null;

			// A positive ID narrows the statement to that one row; zero or a negative ID builds a
			// select over whatever the query describes.
			if (ID > 0)
				tsb.BuildSingle(selectSql, ID);
			else
				tsb.BuildSelect(selectSql);

			// The list starts empty, so a query that matches nothing still returns a record list,
			// just with no items.
			list = new List<dorCashiers>();
			using (SmartDataReader reader = new SmartDataReader(
						scope.Database.ExecuteReader(tsb.Command), TABLE_NAME))
			{
				dorCashiers dor = null;
				while (reader.Read())
				{
					dor = new dorCashiers();

					dor.ID = reader.GetInt32("ID");
					dor.Number = reader.GetString("Number");
					dor.Name = reader.GetString("Name");
					dor.HQID = reader.GetInt32("HQID");
					list.Add(dor);
				}
			}
			return new dolRecord<dorCashiers>(list.ToArray());
		}
		
		/// <summary>
		/// This method is used to get the configuration details from the config table
		/// </summary>
		/// <returns></returns>
		public static System.Data.DataTable PasswordconfigDetails(string connString) 
		{
		// Returns every row of the Configuration table. Any exception while connecting or reading
		// is swallowed, and the table is returned in whatever state it reached, possibly with no
		// rows.
		System.Data.DataTable dt = new System.Data.DataTable();
		try
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
			con.Open();
			using (SqlCommand cmd = con.CreateCommand())
			{
				cmd.CommandText = "SELECT * FROM Configuration";
				dt.Load(cmd.ExecuteReader());
				return dt;
			}
			}
		}
		catch
		{
		}
		return dt;
		}

		/// <summary>
		/// This method is used to get the Login Data.
		/// </summary>
		public static dorCashiers Login(SqlDatabaseScope scope, string number, string password)
		{
			// The cashier is looked up by Number alone. Only the first matching row is mapped,
			// through FillDataRecord, and null is returned when nothing matches.
			var cmd = scope.Database.GetSqlStringCommand(
				@"SELECT 
                 HQID, LastUpdated, Number, StoreID, ID, Name, Password, FloorLimit, ReturnLimit, CashDrawerNumber, SecurityLevel, Privileges, EmailAddress, FailedLogonAttempts,
                MaxOverShortAmount,MaxOverShortPercent,OverShortLimitType,Telephone,PasswordChangedDate,PasswordResetFlag,Inactive,POSTaskpad FROM Cashier 
                WHERE NUMBER =@NUMBER ");
			cmd.Parameters.AddRange(new SqlParameter[]{
				new SqlParameter("@NUMBER", SqlDbType.NVarChar, 9)
			});
			// The value is set through the SmartCommand wrapper on the same SqlCommand that is
			// executed below.
			new SmartCommand(cmd).SetParamValue("@NUMBER", number);

			using (SmartDataReader reader = new SmartDataReader(
				scope.ExecuteReader(cmd)))
			{
				if (reader.Read())
				{
					dorCashiers dor = new dorCashiers();
					FillDataRecord(reader, dor);
					return dor;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs one batch that resolves the register ID from its number, inserts a TimeCard row,
		/// and returns the new row's identity.
		/// </summary>
		public static int SaveTimeCard(string connString, dorCashiers dor, string CashierProfile, int RegisterNumber, DateTime timeIn)
		{
			int iTimeCardRowID = 0;
			// If no Register row has the given number, @RegisterID stays NULL and the TimeCard row
			// is inserted with a NULL RegisterID.
			string SqlText = @"Declare @RegisterID int
                           Select @RegisterId=ID From Register where Number=@RegisterNumber;
                          INSERT INTO TimeCard(StoreID, RegisterID, CashierID, TimeIn,CashierProfile) 
                           VALUES(@StoreID, @RegisterID, @CashierID, @TimeIn, @CashierProfile);
                            Select SCOPE_IDENTITY()";

			using (SqlConnection sqlCon = new SqlConnection(connString))
			{
				sqlCon.Open();
				using (SqlCommand com = sqlCon.CreateCommand())
				{
					com.CommandText = SqlText;
					// The store ID comes from the application-wide configuration, not from the
					// cashier record.
					com.Parameters.AddRange(new SqlParameter[]{
					  new SqlParameter("@StoreID", ApplicationSession.Configuration.StoreID),
					  new SqlParameter("@RegisterNumber",RegisterNumber),
                                          new SqlParameter("@CashierID",dor.ID),
					  new SqlParameter("@TimeIn",timeIn),
					  new SqlParameter("@CashierProfile",CashierProfile)
						});
					// SCOPE_IDENTITY() comes back as a decimal, and Convert.ToInt32 turns it into
					// the int row ID.
					iTimeCardRowID = Convert.ToInt32(com.ExecuteScalar());
					sqlCon.Close();
				}
			}
			return iTimeCardRowID;
		}

		/// <summary>
		/// Select one record from the table Cashier.
		/// </summary>
		public dorCashiers Get(SqlDatabaseScope scope, int ID)
		{
			// The command is built only once per instance; later calls only reset @ID.
			if (selectCmd == null)
			{
				// Template for one built-in pseudo-role row with PrivilegesType 0, so it can
				// satisfy the manager-role join below.
				const string BUILT_IN_ROLE = @"Select {0} As ID,{1} As Code,{2} As Name,0 As PrivilegesType,{3} as Privileges,
                                    0 as OverShortLimitType,0 As MaxOverShortAmount,0 As MaxOverShortPercent";
				// The full-access and view-only pseudo-rows are joined by UNION ALL to the real
				// application roles. This lets a login role whose ManagerRoleID holds one of the
				// RoleType values still resolve a manager ID and code.
				string manager_roles = string.Format(BUILT_IN_ROLE, (int)RoleType.FullAccessRole,
																"'<Full Access>'",
																"'<Full Access Role>'",
																"'00'") +
										@"
                                            UNION ALL " +
										string.Format(BUILT_IN_ROLE, (int)RoleType.ViewOnlyAccessRole,
																"'<View Only Access>'",
																"'<View Only Access>'",
																"'00'") +
										@"
                                            UNION ALL SELECT " +
										"A.ID, A.Code, A.Name, A.PrivilegesType, A.Privileges, A.OverShortLimitType, A.MaxOverShortAmount, A.MaxOverShortPercent from MELDADEX_ApplicationRole A";
				// Wrapping the union in parentheses with alias M lets it be joined like a table.
				manager_roles = " (" + manager_roles + " ) M";

				// Left joins keep the cashier row even when it has no taskpad, login role or
				// matching roles. The POS role must have PrivilegesType 1 and the manager role
				// PrivilegesType 0, otherwise those columns come back empty.
				selectCmd = scope.Database.GetSqlStringCommand(
					"SELECT A.HQID,A.LastUpdated,A.Number,A.StoreID,A.ID,A.Name,A.Password,A.FloorLimit,A.ReturnLimit,A.CashDrawerNumber,A.SecurityLevel, A.Privileges,A.EmailAddress,A.FailedLogonAttempts, A.MaxOverShortAmount,A.MaxOverShortPercent,A.OverShortLimitType,A.Telephone, A.PasswordChangedDate,A.PasswordResetFlag,A.Inactive ,L.ID as LoginID,P.ID AS POSID,P.Code AS POSCode, M.ID as StoreManagerID,M.Code as StoreManagerCode,A.POSTaskpad,TP.TaskpadName FROM Cashier A LEFT OUTER JOIN Taskpad TP ON A.POSTaskpad = TP.ID LEFT OUTER JOIN MELDADEX_LoginRole L ON A.ID = L.CashierID LEFT JOIN MELDADEX_ApplicationRole P ON L.PosRoleID = P.ID AND P.PrivilegesType = 1 LEFT JOIN " + manager_roles + " ON L.ManagerRoleID = M.ID AND M.PrivilegesType = 0 WHERE (A.ID = @ID)");
				selectCmd.Parameters.AddRange(new SqlParameter[]{
					new SqlParameter("@ID", SqlDbType.Int)
				});
			}
			new SmartCommand(selectCmd).SetParamValue("@ID", ID);

			using (SmartDataReader reader = new SmartDataReader(
				scope.ExecuteReader(selectCmd), TABLE_NAME))
			{
				if (reader.Read())
				{
					dorCashiers dor = new dorCashiers();
					FillDataRecord(reader, dor);
					// Fill runs after FillDataRecord on the same row, because only this query
					// selects the LoginID, POSID, POSCode, StoreManager and TaskpadName columns.
					doCashiers.Fill(reader, dor);
					return dor;
				}
			}
			return null;

		}
		#endregion GetData

		#region Common Methods
		/// <summary>
		/// Reads the role and taskpad columns added by Get's select. Readers from Login or
		/// GetManagerRoleNotAssignedCashiers don't carry them, so this is only called from Get.
		/// </summary>
		internal static void Fill(SmartDataReader reader, dorCashiersBase dor)
		{
			dor.LoginRoleID = reader.GetInt32("LoginID");
			dor.POSRoleID = reader.GetInt32("POSID");
			dor.POSCode = reader.GetString("POSCode");
			dor.StoreManagerID = reader.GetInt32("StoreManagerID");
			dor.StoreManagerCode = reader.GetString("StoreManagerCode");
			dor.TaskpadName = reader.GetNullString("TaskpadName");
		}

		/// <summary>
		/// Maps the base Cashier columns shared by every read path into the record. The stored
		/// password is decrypted on the way in.
		/// </summary>
		internal static void FillDataRecord(SmartDataReader reader, dorCashiersBase dor)
		{
			dor.ID = reader.GetInt32("ID");
			dor.HQID = reader.GetInt32("HQID");
			dor.LastUpdated = reader.GetDateTime("LastUpdated");
			dor.Number = reader.GetNullString("Number");
			dor.StoreID = reader.GetInt32("StoreID");
			dor.Name = reader.GetNullString("Name");
			dor.Password = doCashiers.DecryptPassword(reader.GetNullString("Password"));
			dor.FloorLimit = reader.GetDecimal("FloorLimit");
			dor.ReturnLimit = reader.GetDecimal("ReturnLimit");
			dor.CashDrawerNumber = reader.GetEnum<DrawerNumber>("CashDrawerNumber");
			dor.SecurityLevel = reader.GetInt32("SecurityLevel");
			dor.Privileges = reader.GetInt32("Privileges");
			dor.EmailAddress = reader.GetNullString("EmailAddress");
			dor.FailedLogonAttempts = reader.GetInt32("FailedLogonAttempts");
			dor.MaxOverShortAmount = reader.GetDecimal("MaxOverShortAmount");
			dor.MaxOverShortPercent = reader.GetDecimal("MaxOverShortPercent");
			dor.OverShortLimitType = reader.GetInt32("OverShortLimitType");
			dor.Telephone = reader.GetNullString("Telephone");
			dor.PasswordChangedDate = reader.GetNullDateTime("PasswordChangedDate");
			dor.PasswordResetFlag = reader.GetBoolean("PasswordResetFlag");
			dor.Inactive = reader.GetBoolean("Inactive");
			dor.POSTaskpad = reader.GetInt32("POSTaskpad");
			// AutoID is read only when the configured database type is MySql.
			if (AppSettings.Database.DatabaseType == DatabaseType.MySql)
			{
				dor.AutoID = reader.GetInt32("AutoID");
			}
		}

		/// <summary>
		/// When Cryptographer.Decrypt throws, the stored text is returned unchanged instead of
		/// failing the whole read.
		/// </summary>
		static string DecryptPassword(string password)
		{
			try
			{
				return Cryptographer.Decrypt(password);
			}
			catch { return password; }
		}
		#endregion

		#region Delete
		private SqlCommand deleteCmd;
		
		/// <summary>
		/// Delete one record from the table Cashier.
		/// </summary>
		public void Delete(SqlDatabaseScope scope, dorCashiersBase dor)
		{
			if (deleteCmd == null)
			{
				// One batch removes the cashier together with its login-role rows and its
				// CashierExt rows, all keyed by the same @ID.
				deleteCmd = scope.Database.GetSqlStringCommand(
					@"DELETE FROM cashier WHERE (ID = @ID);DELETE FROM MELDADEX_LoginRole WHERE (CashierID = @ID);DELETE FROM CashierExt WHERE (CashierId = @ID);");
				deleteCmd.Parameters.AddRange(new SqlParameter[]{
					new SqlParameter("@ID", SqlDbType.Int)
				});
			}
			new SmartCommand(deleteCmd).SetParamValue("@ID", dor.ID);

			using (SmartDataReader reader = new SmartDataReader(
				scope.ExecuteReader(deleteCmd), TABLE_NAME))
			{
				reader.TestConcurrency(false);
			}
		}
		#endregion Delete

		#region updateFailedLogonAttemptsAfterLockOutPeriod
		/// <summary>
		/// This method is used to update Failed Logon Attempts After Lock Out Period.
		/// </summary>
		public static void updateFailedLogonAttemptsAfterLockOutPeriod(string connString)
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
				con.Open();
				using (SqlCommand cmd = con.CreateCommand())
				{
					// Resets the failed-logon count of every cashier whose LastUpdated is more
					// than LockOutPeriod minutes old. DATEDIFF counts seconds, hence the factor of
					// 60; for example, a LockOutPeriod of 15 gives 900 seconds.
					cmd.CommandText = @"UPDATE Cashier SET FailedLogOnAttempts = 0 where Datediff(s,cashier.lastUpdated ,getdate())>(select LockOutPeriod * 60 from configuration)";
					cmd.ExecuteNonQuery();
					con.Close();

				}
			}
		}

		/// <summary>
		/// This method is used to update Failed Logon Attempts .
		/// </summary>
		public static void updateFailedLogonAttempts(String NUMBER, string connString, int intFailedLogonAttempts)
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
				con.Open();
				using (SqlCommand cmd = con.CreateCommand())
				{
					// Stamps LastUpdated with the current time as well as setting the count.
					// updateFailedLogonAttemptsAfterLockOutPeriod measures its lockout window from
					// that stamp.
					cmd.CommandText = @"UPDATE Cashier SET FailedLogonAttempts = @intFailedLogonAttempts,lastUpdated=@CurrentDate WHERE (NUMBER = @NUMBER)";
					cmd.Parameters.AddRange(new SqlParameter[]{
					  new SqlParameter("@NUMBER", NUMBER),
					  new SqlParameter("@CurrentDate",DateTime.Now),
					  new SqlParameter("@intFailedLogonAttempts",intFailedLogonAttempts),
						});
					cmd.ExecuteNonQuery();
					con.Close();
				}
			}
		}

		/// <summary>
		/// This method is used to update Password Reset Flag.
		/// </summary>
		public static void updatePasswordResetFlag(String NUMBER, String Password, string connString)
		{
			using (SqlConnection con = new SqlConnection(connString))
			{
				con.Open();
				using (SqlCommand cmd = con.CreateCommand())
				{
					// Stores the encrypted new password, clears PasswordResetFlag and records when
					// the change happened.
					cmd.CommandText = @"UPDATE Cashier SET Password=@Password,PasswordResetFlag=0,PasswordChangedDate=@CurrentDate WHERE (NUMBER = @NUMBER)";
					cmd.Parameters.AddRange(new SqlParameter[]{
					  new SqlParameter("@NUMBER", NUMBER),
					  new SqlParameter("@CurrentDate",DateTime.Now),
					  new SqlParameter("@Password",Cryptographer.Encrypt(Password)),
						});
					cmd.ExecuteNonQuery();
					con.Close();
				}
			}
		}
		#endregion updateFailedLogonAttempts

		#region Update
		/// <summary>
		/// Insert or update one record in the table Cashier.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaCashiers doa)
		{
			// One timestamp is passed down to the insert or update path. Records in any state
			// other than Inserted or Modified are left untouched.
			var timestamp = DateTime.Now;
			var dor = doa.REC;
			switch (dor.RecState)
			{
				case DataRecState.Inserted:
					this.Insert(scope, dor, timestamp);
					break;
				case DataRecState.Modified:
					this.Update(scope, dor, timestamp);
					break;
			}
		}
		#region Update_MELDADEX_LoginRole
		SqlCommand updateMELDADEX_CmdLogin;

		/// <summary>
		/// Builds a new command on every call, fills its shared parameters, and returns the rows
		/// affected. A result of 0 tells the private Update that no login-role row has
		/// dor.LoginRoleID.
		/// </summary>
		int UpdateMELDADEX_LoginRole(SqlDatabaseScope scope, dorCashiers dor, DateTime timestamp)
		{
			updateMELDADEX_CmdLogin = scope.Database.GetSqlStringCommand(
				@"UPDATE MELDADEX_LoginRole SET CashierID=@CashierID, PosRoleID=@PosRoleID, ManagerRoleID=@ManagerRoleID,Lastupdated=@Lastupdated WHERE (ID = @ID)");
			updateMELDADEX_CmdLogin.Parameters.AddRange(new SqlParameter[]{
					new SqlParameter("@ID", SqlDbType.Int)
					});
			// @ID is added first, then the four parameters shared with the insert command.
			doCashiers.AddInsertParamsLogin(updateMELDADEX_CmdLogin);
			SmartCommand cmd = new SmartCommand(updateMELDADEX_CmdLogin);
			cmd.SetParamValue("@ID", dor.LoginRoleID);
			doCashiers.SetInsertValuesLogin(cmd, dor);
			return scope.ExecuteNonQuery(updateMELDADEX_CmdLogin);
		}

		#endregion
		#region Insert_MELDADEX_LoginRole
		SqlCommand insertMELDADEX_CmdLogin;
		
		/// <summary>
		/// Inserts a login-role row for dor.ID and reads back its identity into dor.LoginRoleID,
		/// then marks the record's changes as accepted.
		/// </summary>
		public void InsertMELDADEX_LoginRole(SqlDatabaseScope scope, dorCashiers dor, DateTime timestamp)
		{
			insertMELDADEX_CmdLogin = scope.Database.GetSqlStringCommand(
				@"INSERT INTO MELDADEX_LoginRole ( CashierID, PosRoleID, ManagerRoleID, Lastupdated ) VALUES (@CashierID, @PosRoleID, @ManagerRoleID, @Lastupdated ); SELECT ID FROM MELDADEX_LoginRole WHERE (ID = SCOPE_IDENTITY())");
			AddInsertParamsLogin(insertMELDADEX_CmdLogin);
			SetInsertValuesLogin(new SmartCommand(insertMELDADEX_CmdLogin), dor);
			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(
				insertMELDADEX_CmdLogin), "RH_LoginRole"))
			{
				if (reader.Read())
					dor.LoginRoleID = reader.GetInt32("ID");
			}
			dor.AcceptChanges();
		}

		#endregion

		#region Insert
		SqlCommand insertCmd;

		/// <summary>
		/// Insert one record in the table Cashier.
		/// </summary>
		public void Insert(SqlDatabaseScope scope, dorCashiers dor, DateTime timestamp)
		{
			// Built once. The trailing SELECT returns the new identity, so the reader below yields
			// the new cashier ID.
			if (insertCmd == null)
			{
				insertCmd = scope.Database.GetSqlStringCommand(
					@"INSERT INTO Cashier ( HQID,LastUpdated,Number,StoreID,Name,Password,FloorLimit,ReturnLimit,CashDrawerNumber,SecurityLevel,Privileges,EmailAddress,FailedLogonAttempts, MaxOverShortAmount,MaxOverShortPercent,OverShortLimitType,Telephone,PasswordChangedDate,PasswordResetFlag,Inactive,POSTaskpad ) VALUES (@HQID,@LastUpdated,@Number,@StoreID,@Name,@Password,@FloorLimit,@ReturnLimit,@CashDrawerNumber,@SecurityLevel,@Privileges,@EmailAddress,@FailedLogonAttempts, @MaxOverShortAmount,@MaxOverShortPercent,@OverShortLimitType,@Telephone,@PasswordChangedDate,@PasswordResetFlag,@Inactive,@POSTaskpad ); SELECT ID FROM Cashier WHERE (ID = SCOPE_IDENTITY())");
				AddInsertParams(insertCmd);
			}
			SetInsertValues(new SmartCommand(insertCmd), dor);
			using (SmartDataReader reader = new SmartDataReader(
				scope.ExecuteReader(insertCmd), TABLE_NAME))
			{
				reader.TestConcurrency(true);
				// The new ID must be on dor before the login-role insert, because
				// SetInsertValuesLogin uses dor.ID as @CashierID.
				dor.ID = reader.GetInt32("ID");
			}
			InsertMELDADEX_LoginRole(scope, dor, timestamp);

		}
		#endregion Insert
		#region Update
		SqlCommand updateCmd;

		/// <summary>
		/// Update one record from the table Cashier.
		/// </summary>
		void Update(SqlDatabaseScope scope, dorCashiers dor, DateTime timestamp)
		{
			if (updateCmd == null)
			{
				// Built once, with @ID plus the same parameter set as the insert, so
				// SetInsertValues can fill either command.
				updateCmd = scope.Database.GetSqlStringCommand(
					@"UPDATE Cashier SET HQID=@HQID,LastUpdated=@LastUpdated,Number=@Number,StoreID=@StoreID,Name=@Name,Password=@Password,FloorLimit=@FloorLimit,ReturnLimit=@ReturnLimit,CashDrawerNumber=@CashDrawerNumber,SecurityLevel=@SecurityLevel,Privileges=@Privileges,EmailAddress=@EmailAddress,FailedLogonAttempts=@FailedLogonAttempts, MaxOverShortAmount=@MaxOverShortAmount,MaxOverShortPercent=@MaxOverShortPercent,OverShortLimitType=@OverShortLimitType,Telephone=@Telephone,PasswordChangedDate=@PasswordChangedDate,PasswordResetFlag=@PasswordResetFlag,Inactive=@Inactive,POSTaskpad=@POSTaskpad WHERE (ID = @ID)");
				updateCmd.Parameters.AddRange(new SqlParameter[]{
					new SqlParameter("@ID", SqlDbType.Int)
					});
				AddInsertParams(updateCmd);
			}
			SmartCommand cmd = new SmartCommand(updateCmd);
			cmd.SetParamValue("@ID", dor.ID);
			SetInsertValues(cmd, dor);
			// The reader is opened only to execute the update and is disposed straight away; no
			// rows are read.
			using (SmartDataReader reader = new SmartDataReader(
				scope.ExecuteReader(updateCmd), TABLE_NAME))
			{
			}
			// When no login-role row matched, for example a cashier saved before having one, a new
			// row is inserted instead.
			if (UpdateMELDADEX_LoginRole(scope, dor, timestamp) == 0)
				InsertMELDADEX_LoginRole(scope, dor, timestamp);
			dor.AcceptChanges();

		}
		#endregion Update

		#region AddParams
		static void AddInsertParamsLogin(SqlCommand cmd)
		{
			cmd.Parameters.AddRange(new SqlParameter[]{
				new SqlParameter("@CashierID", SqlDbType.Int),
				new SqlParameter("@PosRoleID", SqlDbType.Int),
				new SqlParameter("@ManagerRoleID", SqlDbType.Int),
				new SqlParameter("@Lastupdated",SqlDbType.DateTime)
				});
		}
		static void SetInsertValuesLogin(SmartCommand cmd, dorCashiers dor)
		{
			cmd.SetParamValue("@CashierID", dor.ID);
			cmd.SetParamValue("@PosRoleID", dor.POSRoleID);
			cmd.SetParamValue("@ManagerRoleID", dor.StoreManagerID);
			// Lastupdated always gets the current time, not the timestamp passed to the calling
			// methods.
			cmd.SetParamValue("@Lastupdated", DateTime.Now);

		}
		#endregion

		/// <summary>
		/// Declares the cashier column parameters with their SQL types and sizes. It is called once
		/// for each cached command, because adding the same parameters twice to one command would
		/// duplicate them.
		/// </summary>
		static void AddInsertParams(SqlCommand cmd)
		{
			cmd.Parameters.AddRange(new SqlParameter[]{
				new SqlParameter("@HQID", SqlDbType.Int),
				new SqlParameter("@LastUpdated", SqlDbType.DateTime),
				new SqlParameter("@Number", SqlDbType.NVarChar,50),
				new SqlParameter("@StoreID", SqlDbType.Int),
				new SqlParameter("@Name", SqlDbType.NVarChar,50),
				new SqlParameter("@Password", SqlDbType.NVarChar,512),
				new SqlParameter("@FloorLimit", SqlDbType.Money),
				new SqlParameter("@ReturnLimit", SqlDbType.Money),
				new SqlParameter("@CashDrawerNumber", SqlDbType.SmallInt),
				new SqlParameter("@SecurityLevel", SqlDbType.SmallInt),
				new SqlParameter("@Privileges", SqlDbType.Int),
				new SqlParameter("@EmailAddress", SqlDbType.NVarChar,255),
				new SqlParameter("@FailedLogonAttempts",SqlDbType.Int),
				new SqlParameter("@MaxOverShortAmount",SqlDbType.Money),
				new SqlParameter("@MaxOverShortPercent",SqlDbType.Float),
				new SqlParameter("@OverShortLimitType",SqlDbType.Int),
				new SqlParameter("@Telephone",SqlDbType.NVarChar,30),
				new SqlParameter("@PasswordChangedDate",SqlDbType.DateTime),
				new SqlParameter("@PasswordResetFlag",SqlDbType.Bit),
				new SqlParameter("@Inactive",SqlDbType.Bit),
				new SqlParameter("@POSTaskpad",SqlDbType.Int)
				});
		}
		static void SetInsertValues(SmartCommand cmd, dorCashiers dor)
		{
			cmd.SetParamValue("@HQID", dor.HQID);
			// LastUpdated is always set to the current time, whatever the record holds.
			cmd.SetParamValue("@LastUpdated", DateTime.Now);
			cmd.SetParamValue("@Number", dor.Number);
			cmd.SetParamValue("@StoreID", dor.StoreID);
			cmd.SetParamValue("@Name", dor.Name);
			// A null or empty password is stored as an empty string. Any other value is encrypted,
			// which is the counterpart of DecryptPassword on read.
			cmd.SetParamValue("@Password", string.IsNullOrEmpty(dor.Password) ? "" : Cryptographer.Encrypt(dor.Password));
			cmd.SetParamValue("@FloorLimit", dor.FloorLimit);
			cmd.SetParamValue("@ReturnLimit", dor.ReturnLimit);
			// The drawer enum goes through SetParamEnumValue instead of SetParamValue so it
			// reaches the SmallInt parameter.
			cmd.SetParamEnumValue("@CashDrawerNumber", dor.CashDrawerNumber);
			cmd.SetParamValue("@SecurityLevel", dor.SecurityLevel);
			cmd.SetParamValue("@Privileges", dor.Privileges);
			cmd.SetParamValue("@EmailAddress", dor.EmailAddress);
			cmd.SetParamValue("@FailedLogonAttempts", dor.FailedLogonAttempts);
			cmd.SetParamValue("@MaxOverShortAmount", dor.MaxOverShortAmount);
			cmd.SetParamValue("@MaxOverShortPercent", dor.MaxOverShortPercent);
			cmd.SetParamValue("@OverShortLimitType", dor.OverShortLimitType);
			cmd.SetParamValue("@Telephone", dor.Telephone);
			// A missing PasswordChangedDate is written as the current time.
			cmd.SetParamValue("@PasswordChangedDate", dor.PasswordChangedDate ?? DateTime.Now);
			cmd.SetParamValue("@PasswordResetFlag", dor.PasswordResetFlag);
			cmd.SetParamValue("@Inactive", dor.Inactive);
			cmd.SetParamValue("@POSTaskpad", dor.POSTaskpad);
		}
		#endregion

        #region Count
        /// <summary>
        /// Returns the number of rows in the Cashier table.
        /// </summary>
        public static int Count(SqlDatabaseScope scope)
        {
            var cmd = scope.Database.GetSqlStringCommand(@"SELECT COUNT(*) FROM Cashier");
            return Convert.ToInt32(scope.ExecuteScalar(cmd));
        }
        #endregion
        /// <summary>
        /// True when some cashier other than cashierId has the full-access role as its manager
        /// role. For example, if only cashier 5 holds it, checking cashierId 5 counts 0 and returns
        /// false.
        /// </summary>
        public static bool HasFullAccessRoleAssigned(SqlDatabaseScope scope, int cashierId)
        {
            var cmd = scope.Database.GetSqlStringCommand(@"select count(C.id) from Cashier C left join MELDADEX_LoginRole LR ON C.ID = LR.CashierID
            where C.ID<>@CashierID AND LR.ManagerRoleID=@ADMIN_ROLE");
            cmd.Parameters.AddWithValue("@CashierID", cashierId);
            cmd.Parameters.AddWithValue("@ADMIN_ROLE", (int)RoleType.FullAccessRole);
            return (Convert.ToInt32(scope.ExecuteScalar(cmd)) > 0);
        }

        /// <summary>
        /// Lists cashiers that have no login-role row at all, or whose login-role row has a NULL
        /// ManagerRoleID. The left join produces a NULL in both cases.
        /// </summary>
        public static dorCashiers[] GetManagerRoleNotAssignedCashiers(SqlDatabaseScope scope)
        {
            var users = new List<dorCashiers>();
            // C.* returns every Cashier column, which covers everything FillDataRecord reads.
            var cmd = scope.Database.GetSqlStringCommand(@"select C.* from Cashier C left join MELDADEX_LoginRole LR ON C.ID = LR.CashierID
            where  LR.ManagerRoleID IS NULL ");
            dorCashiers dor = null;

            using (SmartDataReader reader = new SmartDataReader(
                         scope.ExecuteReader(cmd), "Cashiers"))
            while (reader.Read())
             {
                dor = new dorCashiers();
                FillDataRecord(reader, dor);
                users.Add(dor);
            }
            return users.ToArray();
        }
	}
}
