/*
 * Reads and inserts ItemClassComponent rows. Each of the three SQL commands is built on its first
 * use from that call's scope, kept in a field of this instance, and reused afterwards with only
 * its parameter values reset. Select and Get fill their records through ParseRecordBase. Insert
 * writes a record, then reads back the ID and DBTimeStamp the server gave the new row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	/// Summary description for doItemClassComponent.
	/// </summary>
	public class doItemClassComponent : doBase
	{
		public const string TABLE_NAME = "ItemClassComponent";
		public const int TABLE_ID = 951001023;

		/// <summary>
		/// Each command stays null until its method first runs. It is then created from the
		/// database of the scope passed on that first call.
		/// </summary>
		private SqlCommand _csel;
		private SqlCommand _cget;
		private SqlCommand _cins;

		#region Constructor

		public doItemClassComponent()
		{
		}

		#endregion

		#region Table properties

		public override bool Cacheable
		{
			get { return true; }
		}

		#endregion

		#region Select functions

		//==============================================
		public dorItemClassComponentBase[] Select(
			SqlDatabaseScope scope,
			int ID
			)
		{
			// Set up and cache the command
			if (_csel == null)
			{
				// Matches on ItemClassID rather than the row's own ID, so this returns every
				// component of one class in ID order. It returns an empty array when the class has
				// none.
				_csel = scope.Database.GetSqlStringCommand("SELECT * FROM ItemClassComponent WHERE (ItemClassID = @ID) ORDER BY ID");
				_csel.Parameters.AddRange(new SqlParameter [] 
					{
						new SqlParameter("@ID", SqlDbType.Int)
					});
			}

			// Set parameters
			scope.Database.SetParamValue(_csel, "@ID", ID);

			// Select and return an array of dorItemClassComponent
			var list = new System.Collections.Generic.List<dorItemClassComponentBase>();
			using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(_csel), TABLE_NAME))
			{
				while (dr.Read())
				{
					var dor = new dorItemClassComponentBase();
					// These records are of the base type, so ItemClassID is not read into them.
					ParseRecordBase(dr, dor);
					list.Add(dor);
				}
			}
			return list.ToArray();
		}

		//==============================================
		public dorItemClassComponent Get(
			SqlDatabaseScope scope,
			int ID
			)
		{
			// Set up and cache the command
			if (_cget == null)
			{
				// Looks up a single row by its own ID; when no row matches, dor is set to null and
				// Get returns null.
				_cget = scope.Database.GetSqlStringCommand("SELECT * FROM ItemClassComponent WHERE (ID = @ID) ");
				_cget.Parameters.AddRange(new SqlParameter [] 
					{
						new SqlParameter("@ID", SqlDbType.Int)
					});
			}

			// Set parameters
			scope.Database.SetParamValue(_cget, "@ID", ID);

			// Get and return a dorItemClassComponent
			dorItemClassComponent dor;
			using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(_cget), TABLE_NAME))
			{
				if (dr.Read())
				{
					dor = new dorItemClassComponent();
					ParseRecordBase(dr, dor);
					// Only Get fills ItemClassID, because only the derived record type has that
					// member.
					dor.ItemClassID = dr.GetInt32("ItemClassID");
				}
				else
				{
					dor = null;
				}
			}
			return dor;
		}

		#endregion

		/// <summary>
		/// Fills the members that both record types share from the current reader row. Quantity and
		/// Price are read only when the result set has a Quantity column; otherwise they keep
		/// whatever value the record already held.
		/// </summary>
		public static void ParseRecordBase(SmartDataReader dr, dorItemClassComponentBase dor)
		{
			// dorItemClassComponentBase
			dor.ID = dr.GetInt32("ID");
			dor.ItemID = dr.GetInt32("ItemID");
			dor.Detail1 = dr.GetString("Detail1");
			dor.Detail2 = dr.GetString("Detail2");
			dor.Detail3 = dr.GetString("Detail3");
			dor.LastUpdated = dr.GetDateTime("LastUpdated");
			dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
			if (dr.TestColumn("Quantity"))
			{
				dor.Quantity = dr.GetDouble("Quantity");
				dor.Price = dr.GetDecimal("Price");
			}
		}

		#region Insert functions

		//==============================================
		public void Insert(
			SqlDatabaseScope scope,
			dorItemClassComponent dor,
			DateTime timestamp
			)
		{
			// Set up and cache the command
			if (_cins == null)
			{
				// One batch inserts the row and then selects the ID and DBTimeStamp of the row
				// just added, found through SCOPE_IDENTITY(). The reader below therefore holds
				// those generated values.
				_cins = scope.Database.GetSqlStringCommand(
					"INSERT INTO ItemClassComponent "
					+ "("
					+ " ItemClassID, "
					+ " ItemID, "
          + " Quantity, "
					+ " Price, "
					+ " Detail1, "
					+ " Detail2, "
					+ " Detail3, "
					+ " LastUpdated "
					+ ") "
					+ "VALUES "
					+ "(" 
					+ "@ItemClassID, "
					+ "@ItemID, "
          + "@Quantity, "
					+ "@Price, "
					+ "@Detail1, "
					+ "@Detail2, "
					+ "@Detail3, "
					+ "@LastUpdated "
					+ ")"
					+ "; SELECT ID, DBTimeStamp FROM ItemClassComponent WHERE (ID = SCOPE_IDENTITY())"
					);

				// Parameters are declared only while the command is being built; declaring them on
				// every call would add each name again.
				SetInsertParams(_cins);
			}

			// Set parameters
			SmartCommand pc = new SmartCommand(_cins);
			// LastUpdated comes from the caller's timestamp argument, not from the record, so
			// SetDorParams leaves it out.
			pc.SetParamValue("@LastUpdated", timestamp);
			SetDorParams(pc, dor);

			// Insert
			using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(_cins), TABLE_NAME))
			{
				dr.TestConcurrency(true);
				dor.ID = dr.GetInt32("ID");
				dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
			}
			// Runs only after ID and TimeStamp are stored, so the accepted state includes the
			// server's values.
			dor.AcceptChanges();
		}

		//==============================================
		private static void SetInsertParams(
			SqlCommand cmd
			)
		{
			// The names must match the placeholders in the INSERT text. The Detail columns are
			// limited to 30 characters.
			cmd.Parameters.AddRange(new SqlParameter [] 
				{
					new SqlParameter("@ItemClassID", SqlDbType.Int),
					new SqlParameter("@ItemID", SqlDbType.Int),
                    new SqlParameter("@Quantity", SqlDbType.Float),
					new SqlParameter("@Price", SqlDbType.Money),
					new SqlParameter("@Detail1", SqlDbType.NVarChar, 30),
					new SqlParameter("@Detail2", SqlDbType.NVarChar, 30),
					new SqlParameter("@Detail3", SqlDbType.NVarChar, 30),
					new SqlParameter("@LastUpdated", SqlDbType.DateTime)
				});
		}

		//==============================================
		private static void SetDorParams(
			SmartCommand cmd,
			dorItemClassComponent dor
			)
		{
			cmd.SetParamValue("@ItemClassID", dor.ItemClassID);
			cmd.SetParamValue("@ItemID", dor.ItemID);
            cmd.SetParamValue("@Quantity", dor.Quantity);
			cmd.SetParamValue("@Price", dor.Price);
			cmd.SetParamValue("@Detail1", dor.Detail1);
			cmd.SetParamValue("@Detail2", dor.Detail2);
			cmd.SetParamValue("@Detail3", dor.Detail3);
		}
		#endregion
	}
}
