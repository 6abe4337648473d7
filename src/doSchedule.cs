/*
 * Reads and writes Schedule rows together with their ScheduleSegment rows, converting between
 * stored minute increments and the ScheduleIncrement enum. Get loads a schedule through CopyData
 * and attaches its segments as an untyped DataTable in Listschedule. Update takes a doaSchedule
 * and sends its record to Insert or to the private Update according to RecState. Both write paths
 * need the schedule's ID before touching segments, because SetSegmentParamValues takes @ScheduleID
 * from dor.ID. The SqlCommand fields belong to the instance: sqlGet and sqlDelete are built once
 * and reused, while the insert and update commands are rebuilt on each call and nulled afterwards.
 */
using MELDADEX.APP;
using MELDADEX.APP.Common;
using MELDADEX.APP.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;



namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// doSchedule -- Data Object Schedule class.
	///
	/// Written by rrDataObjectClass.vbs
	/// </summary>
	public class doSchedule : doBase
	{
		public const string TABLE_NAME = "Schedule";
		public const int TABLE_ID = 101101011;

		/// <summary>
		/// True when any of the four command fields is set. Insert and the private Update null
		/// their commands when they finish, so in practice this reflects whether Get or Delete has
		/// run on this instance.
		/// </summary>
		public override Boolean Cacheable
		{
			get { return ((this.sqlGet != null) || (this.sqlInsert != null) || (this.sqlUpdate != null) || (this.sqlDelete != null)); }
		}

		#region "Get()"

		private SqlCommand sqlGet = null;
		/// <summary>
		/// Rebuilt on each Get that finds a schedule, so it holds the segment command of the latest
		/// lookup.
		/// </summary>
		public SqlCommand sqlCmdGetSchedule = null;

		/// <summary>
		/// Returns null when no Schedule row has the ID. When a row with a positive ID is found,
		/// its segments are read and Listschedule is set, to an empty table if the schedule has
		/// none.
		/// </summary>
		public dorSchedule Get(SqlDatabaseScope scope, Int32 ID)
		{
			if (sqlGet == null)
			{
				sqlGet = scope.Database.GetSqlStringCommand(
					"SELECT ID, HQID, Description,Increment " +
					"From Schedule " +
					"WHERE (ID = @ScheduleID)");

				sqlGet.Parameters.AddRange(new SqlParameter[]
				{
					new SqlParameter("@ScheduleID", SqlDbType.Int),
				});
			}

			new SmartCommand(sqlGet).SetParamValue("@ScheduleID", ID);

			dorSchedule dor = null;
			using (var reader = new SmartDataReader(scope.ExecuteReader(sqlGet), TABLE_NAME))
			{
				if (reader.Read())
				{
					dor = new dorSchedule();
					CopyData(reader, dor);
				}
			}
			if ((dor != null) && (dor.ID > 0))
			{
				sqlCmdGetSchedule = scope.Database.GetSqlStringCommand(
					"SELECT ID,HQID,StartDay,EndDay, StartTime,EndTime " +
					"FROM ScheduleSegment " +
					"WHERE (ScheduleID = @ScheduleID)");

				sqlCmdGetSchedule.Parameters.AddRange(new SqlParameter[]
				{
					new SqlParameter("@ScheduleID", SqlDbType.Int),
				});
				new SmartCommand(sqlCmdGetSchedule).SetParamValue("@ScheduleID", ID);

				using (var rd = new SmartDataReader(scope.ExecuteReader(sqlCmdGetSchedule), "ScheduleSegment"))
				{
					// Columns are added without types, so each row holds the values as read
					// through GetString. SetSegmentParamValues converts them back with Convert
					// when the table is written.
					DataTable table = new DataTable();
					table.Columns.Add("ID");
					table.Columns.Add("HQID");
					table.Columns.Add("StartDay");
					table.Columns.Add("EndDay");
					table.Columns.Add("StartTime");
					table.Columns.Add("EndTime");
					// StartDay, EndDay, StartTime and EndTime on dor are overwritten for every
					// segment. After the loop they hold the last segment read, while the table
					// keeps all of them.
					while (rd.Read())
					{
						dor.StartDay = rd.GetInt32("StartDay");
						dor.EndDay = rd.GetInt32("EndDay");
						dor.StartTime = rd.GetDateTime("StartTime");
						dor.EndTime = rd.GetDateTime("EndTime");
						table.Rows.Add(
						rd.GetString("ID"),
						rd.GetString("HQID"),
						rd.GetString("StartDay"),
						rd.GetString("EndDay"),
						rd.GetString("StartTime"),
						rd.GetString("EndTime")
						);
					}
					dor.Listschedule = table;
				}
			}

			return dor;
		}

		/// <summary>
		/// Copy data from SmartDataReader to dorSchedule
		/// </summary>
		internal static void CopyData(SmartDataReader reader, dorScheduleBase dor)
		{
			// Shared by the list queries, so every select feeding it has to return ID, HQID,
			// Description and Increment.
			dor.ID = reader.GetInt32("ID");
			dor.HQID = reader.GetInt32("HQID");
			dor.Description = reader.GetString("Description");
			// Stored minutes become an ordinal cast to ScheduleIncrement: 15 gives 0, 30 gives 1
			// and 60 gives 2. Any other value, such as 45, is cast unchanged. SetParamValues does
			// the reverse by member name.
			Int32 increment = reader.GetInt32("Increment");
			switch (increment)
			{
				case 15:
					increment = 0;
					break;
				case 30:
					increment = 1;
					break;
				case 60:
					increment = 2;
					break;
			};
			dor.Increment = (ScheduleIncrement)increment;
		}

		#endregion // Get()

		#region "Delete()"

		private SqlCommand sqlDelete = null;

		/// <summary>
		/// Removes the Schedule row and all of its ScheduleSegment rows in one batch keyed by
		/// dor.ID; ID is the only value read from dor.
		/// </summary>
		public void Delete(SqlDatabaseScope scope, dorScheduleBase dor)
		{
			if (sqlDelete == null)
			{
				sqlDelete = scope.Database.GetSqlStringCommand(
					"DELETE FROM Schedule WHERE (ID = @ID); " +
					"DELETE FROM ScheduleSegment WHERE (ScheduleID = @ID) ");

				sqlDelete.Parameters.AddRange(new SqlParameter[]
				{
					new SqlParameter("@ID", SqlDbType.Int),
				});
			}

			new SmartCommand(sqlDelete).SetParamValue("@ID", dor.ID);
			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlDelete), TABLE_NAME))
			{
				reader.TestConcurrency(false);
			}
		}

		#endregion // Delete()

		#region "Update()"

		private SqlCommand sqlUpdate = null;

		/// <summary>
		/// The two tests are separate: a New record is inserted and a Changed record is updated,
		/// while other states write nothing. The second test reads RecState after Insert has
		/// already called AcceptChanges.
		/// </summary>
		public void Update(SqlDatabaseScope scope, doaSchedule doa)
		{
			DateTime timestamp = DateTime.Now;
			dorSchedule dor = doa.REC;
			if (dor.RecState == DataRecState.New)
			{
				Insert(scope, dor, timestamp);
			}
			if (dor.RecState == DataRecState.Changed)
			{
				Update(scope, dor, timestamp);
			}
		}

		#endregion // Update()

		#region "Insert()"

		private SqlCommand sqlInsert = null;

		public void Insert(SqlDatabaseScope scope, dorSchedule dor, DateTime timestamp)
		{
			// Because the field is nulled first, the test below always passes and the insert
			// command is built anew on every call.
			sqlInsert = null;
			if (sqlInsert == null)
			{
				// The batch inserts the schedule and then selects the new row by SCOPE_IDENTITY.
				// The reader returns that ID, which is stored in dor.ID before any segment is
				// written.
				sqlInsert = scope.Database.GetSqlStringCommand(
					"INSERT INTO Schedule " +
					"( HQID, Description, Increment ) " +
					"VALUES (@HQID, @Description, @Increment); " +
					"SELECT ID FROM Schedule WHERE (ID = SCOPE_IDENTITY())");

				SetInsertCommandParameters(sqlInsert);
			}

			SetParamValues(new SmartCommand(sqlInsert), dor);

			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlInsert), TABLE_NAME))
			{
				reader.TestConcurrency(true);
				dor.ID = reader.GetInt32("ID");
			}

			// Listschedule must not be null here. Each row becomes a new ScheduleSegment insert
			// carrying the fresh dor.ID as ScheduleID; the previous command's parameters are
			// cleared before the field is replaced.
			foreach (DataRow row in dor.Listschedule.Rows)
			{
				sqlInsert.Parameters.Clear();
				sqlInsert = scope.Database.GetSqlStringCommand(
					"INSERT INTO ScheduleSegment " +
					"( HQID, ScheduleID, StartDay,EndDay,StartTime,EndTime ) " +
					"VALUES (@HQID, @ScheduleID, @StartDay,@EndDay,@StartTime,@EndTime )");

				SetSegmentCommandParameters(sqlInsert);

				SetSegmentParamValues(new SmartCommand(sqlInsert), row, dor);

				// The empty block only runs the insert and then disposes the reader.
				using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlInsert), TABLE_NAME))
				{
				}
			}
			sqlInsert = null;

			dor.AcceptChanges();
		}

		/// <summary>
		/// Shared by Insert and the private Update, which both use these three parameter names.
		/// Description is limited to 50 characters.
		/// </summary>
		private static void SetInsertCommandParameters(SqlCommand cmd)
		{
			cmd.Parameters.AddRange(new SqlParameter[]
			{
				new SqlParameter("@HQID", SqlDbType.Int),
				new SqlParameter("@Description", SqlDbType.NVarChar, 50),
				new SqlParameter("@Increment", SqlDbType.Int),
			});
		}

		#endregion // Insert()

		#region "Update()"
		/// <summary>
		/// Writes the schedule row, then deletes the segments listed in Clearschedule, then updates
		/// or inserts each segment in Listschedule. Because deletes run first, a segment present in
		/// both tables is removed and then inserted again.
		/// </summary>
		private void Update(SqlDatabaseScope scope, dorSchedule dor, DateTime timestamp)
		{
			Boolean success;

			sqlUpdate = null;
			if (sqlUpdate == null)
			{
				sqlUpdate = scope.Database.GetSqlStringCommand(
					"UPDATE Schedule SET " +
						"HQID = @HQID, " +
						"Description = @Description, " +
                        "Increment = @Increment " +

					" WHERE (ID = @ID)");

				sqlUpdate.Parameters.AddRange(new SqlParameter[]
				{
					new SqlParameter("@ID", SqlDbType.Int),
				});

				SetInsertCommandParameters(sqlUpdate);
			}
			
			new SmartCommand(sqlUpdate).SetParamValue("@ID", dor.ID);
			SetParamValues(new SmartCommand(sqlUpdate), dor);

			using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlUpdate), TABLE_NAME))
			{
			}

			// Clearschedule may be null, in which case no segment is deleted. Each row deletes by
			// ScheduleID, StartDay and StartTime, with both times cast to DateTime for the
			// comparison.
			if( dor.Clearschedule != null )
			{
				foreach (DataRow row in dor.Clearschedule.Rows)
				{
					sqlUpdate.Parameters.Clear();

					sqlUpdate = scope.Database.GetSqlStringCommand(
						"Delete from ScheduleSegment  WHERE (ScheduleID = @ScheduleID  AND StartDay=@StartDay AND  CAST(StartTime As DateTime)=Cast(@StartTime As DateTime))");

					SetSegmentCommandParameters(sqlUpdate);

					SetSegmentParamValues(new SmartCommand(sqlUpdate), row, dor);

					using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlUpdate), "ScheduleSegment"))
					{
					}

				}
			}



			// StartDay and StartTime identify the segment, so the UPDATE can change only HQID,
			// EndDay and EndTime. Example: a row with StartDay 2 and StartTime 09:00 that is not
			// stored updates 0 rows, so success turns false and the row is inserted. A changed
			// start therefore adds a row and leaves the old one unless it also appears in
			// Clearschedule.
			foreach (DataRow row in dor.Listschedule.Rows)
			{
                success = true;
				sqlUpdate.Parameters.Clear();

				sqlUpdate = scope.Database.GetSqlStringCommand(
					"UPDATE ScheduleSegment SET " +
						"HQID=@HQID, StartDay=@StartDay,EndDay=@EndDay,StartTime=@StartTime,EndTime=@EndTime " +

					"WHERE (ScheduleID = @ScheduleID  AND StartDay=@StartDay AND  CAST(StartTime As DateTime)=Cast(@StartTime As DateTime))");

				SetSegmentCommandParameters(sqlUpdate);

				SetSegmentParamValues(new SmartCommand(sqlUpdate), row, dor);

				using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlUpdate), "ScheduleSegment"))
				{
                    if (reader.RecordsAffected == 0)
                    {
                        success = false;
                    }
				}
                
                if (!success)
				{
                    sqlUpdate.Parameters.Clear();
					

					sqlUpdate = scope.Database.GetSqlStringCommand(
					"INSERT INTO ScheduleSegment " +
					"( HQID, ScheduleID, StartDay,EndDay,StartTime,EndTime ) " +
					"VALUES (@HQID, @ScheduleID, @StartDay,@EndDay,@StartTime,@EndTime )");
					SetSegmentCommandParameters(sqlUpdate);

					SetSegmentParamValues(new SmartCommand(sqlUpdate), row, dor);

					using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(sqlUpdate), TABLE_NAME))
					{
					}
				}

			}
			// Leaves the field null, as Insert does, so no segment command stays on the instance
			// after the call.
			sqlUpdate = null;

			dor.AcceptChanges();
		}

		private static void SetSegmentCommandParameters(SqlCommand cmd)
		{
			cmd.Parameters.AddRange(new SqlParameter[]
			{
				new SqlParameter("@HQID", SqlDbType.Int),
				new SqlParameter("@ScheduleID", SqlDbType.Int),
				new SqlParameter("@StartDay", SqlDbType.Int),
				new SqlParameter("@EndDay", SqlDbType.Int),
				new SqlParameter("@StartTime", SqlDbType.DateTime),
				new SqlParameter("@EndTime", SqlDbType.DateTime),
			});
		}

		/// <summary>
		/// Set the schedule segment parameters from a segment row
		/// </summary>
		private static void SetSegmentParamValues(SmartCommand cmd, DataRow row, dorSchedule dor)
		{
			// HQID and all day and time values come from the row, while @ScheduleID comes from
			// dor.ID, so the rows need no ScheduleID column.
			cmd.SetParamValue("@HQID", Convert.ToInt32(row["HQID"]));
			cmd.SetParamValue("@ScheduleID", dor.ID);
			cmd.SetParamValue("@StartDay", Convert.ToInt32(row["StartDay"]));
			cmd.SetParamValue("@EndDay", Convert.ToInt32(row["EndDay"]));
			cmd.SetParamValue("@StartTime", Convert.ToDateTime(row["StartTime"]));
			cmd.SetParamValue("@EndTime", Convert.ToDateTime(row["EndTime"]));
		}

		#endregion // "Update()"

		#region "mapping fields, SetParamValues()"

		/// <summary>
		/// Map fields and set parameters
		/// </summary>
		private static void SetParamValues(SmartCommand cmd, dorSchedule dor)
		{
			Int32 minutes = 0;
			cmd.SetParamValue("@HQID", dor.HQID);
			cmd.SetParamValue("@Description", dor.Description);
			// Each named increment maps to its minutes, for example Minutes30 to 30. Any other
			// name leaves minutes at 0, which CopyData would read back as ordinal 0.
			switch (dor.Increment.EnumToText())
			{
				case "Minutes15":
					{
						minutes = 15;
						break;
					}
				case "Minutes30":
					{
						minutes = 30;
						break;
					}
				case "Hours1":
					{
						minutes = 60;
						break;
					}
			};
			
			cmd.SetParamValue("@Increment", minutes);
		}

		#endregion // "mapping fields, SetParamValues()"

		#region "Count()"

		/// <summary>
		/// Calculate total number of Schedules.
		/// </summary>
		public static Int32 Count(SqlDatabaseScope scope)
		{
			// Counts every Schedule row with no filter on HQID, building a new command on each
			// call.
			SqlCommand cmdC = scope.Database.GetSqlStringCommand("SELECT COUNT(*) FROM Schedule");
			return Convert.ToInt32(scope.ExecuteScalar(cmdC));
		}

		#endregion // "Count()"

	} // doSchedule class

}
