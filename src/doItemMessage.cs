/*
 * Defines the ItemMessage record and reads ItemMessage rows into it, either as a list through a
 * table-select builder or as one row by ID through a cached command. Both paths select the same
 * six columns and fill each record through the private ParseRecordBase. A column added to one
 * query must therefore be added to the other as well.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	//=========================================================
	[Serializable]
	public class dorItemMessage : dorBase
	{
		/// <summary>
		/// Holds the row's DBTimeStamp as ParseRecordBase reads it.
		/// </summary>
		public byte[] TimeStamp = null;

		//----------------------------------
		private String _title = String.Empty;
		public String Title
		{
			get { return _title; }
			// Every assignment goes through NotNullCode, and the backing field starts as an empty
			// string rather than null.
			set { _title = NotNullCode(value); }
		}

		//----------------------------------
		private String _message;
		public String Message
		{
			get { return _message; }
			set { _message = value; }
		}

		//----------------------------------
		private short _ageLimit;
		public short AgeLimit
		{
			get { return _ageLimit; }
			set { _ageLimit = value; }
		}

		//----------------------------------
		int _hQID;
		public int HQID
		{
			get { return _hQID; }
			set { _hQID = value; }
		}
	}
	
	//=========================================================
	public class doItemMessage : doBase
	{
		public const string TABLE_NAME = "ItemMessage";
		public const int TABLE_ID = 951001024;

		private SqlCommand _cget;
    
		#region Select functions

		// -------------------------------------------------------------------------
		public static dolRecord<dorItemMessage> Select(
			SqlDatabaseScope scope,
			rrTableQuery query,
      int ID,
      string param
			)
		{
			// Define query
			if (query == null)
			{
        // When the caller gives no query, a default one is built for this table from ID and Title.
        query = new rrTableQuery(TABLE_NAME, "ID", "Title");
			}
			string cols = 
				"A.ID, "+ 
				"A.Title, "+ 
				"A.Message, "+ 
				"A.AgeLimit, "+ 
				"A.HQID, "+ 
				"A.DBTimeStamp";

			rrSelectQuery sql = new rrSelectQuery(cols);

			// Select the record
      TableSelectBuilder sb = new TableSelectBuilder(scope, query, ID);
			// A positive ID asks the builder for that single row; zero or a negative ID selects
			// the whole set the query describes.
			if (ID > 0)
			{
        sb.BuildSingle(sql, ID);
			}
			else
			{
				sb.BuildSelect(sql);
			}

      // Create a list
      List<dorItemMessage> list = new List<dorItemMessage>();

			// Fetch the data
			using (SmartDataReader dr = new SmartDataReader(scope.Database.ExecuteReader(sb.Command), TABLE_NAME))
			{
				// Every row read becomes one record, so an empty result gives a dolRecord over an
				// empty array.
				while (dr.Read())
				{
					dorItemMessage dor = new dorItemMessage();
					ParseRecordBase(dr, dor);

          list.Add(dor);
				}
			}

      // Return result
			return new dolRecord<dorItemMessage>(list.ToArray());
		}

	#endregion

    #region Get

    //==============================================
    public dorItemMessage Get(
        SqlDatabaseScope scope, 
        int ID
        )
    {
        // Set up and cache the command
        if (_cget == null)
        {
            // Built once on the first Get call, from that call's scope, and reused afterwards with
            // only @ID reset.
            _cget = scope.Database.GetSqlStringCommand(
                "SELECT " +
                "A.ID, " +
                "A.Title, " +
                "A.Message, " +
                "A.AgeLimit, " +
                "A.HQID, " +
                "A.DBTimeStamp " + 

                "FROM ItemMessage AS A " + 
                "WHERE (A.ID = @ID)"
                );
            _cget.Parameters.AddRange(new SqlParameter[] 
					{
						new SqlParameter("@ID", SqlDbType.Int)
					});
        }

        // Set parameters
        scope.Database.SetParamValue(_cget, "@ID", ID);

        // Get and return a dorItemMessage
        dorItemMessage dor;
        using (SmartDataReader dr = new SmartDataReader(scope.ExecuteReader(_cget), TABLE_NAME))
        {
            // When no row matches, dor stays null, and that is what Get returns.
            if (dr.Read())
            {
                dor = new dorItemMessage();
                ParseRecordBase(dr, dor);
            }
            else
            {
                dor = null;
            }
        }
        return dor;
    }

    //==============================================
    private static void ParseRecordBase(
        SmartDataReader dr,
        dorItemMessage dor
        )
    {
        dor.ID = dr.GetInt32("ID");
        dor.Title = dr.GetString("Title");
        dor.Message = dr.GetString("Message");
        // Read as a 16-bit value to match the short AgeLimit member.
        dor.AgeLimit = dr.GetInt16("AgeLimit");
        dor.HQID = dr.GetInt32("HQID");

        dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
    }

    #endregion

	}
}
