/*
 * Writes a worksheet and the rows attached to it. Insert adds the Worksheet row and copies its new
 * ID and timestamp into the record. The other methods take a worksheet ID, such as the one Insert
 * stores, and add store rows or per-item detail rows to Worksheet_* tables. Every method follows
 * one pattern: build its SQL command once from the first scope it sees, cache it in a field
 * declared at the end of the class, set values through a SmartCommand wrapper, and run the cached
 * command. The number in each CreateEntry name matches the region label of the table it writes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.DB;

namespace MELDADEX.RMS.DB
{
	/// <summary>
	///		Provides a wrapper around database table Worksheet.
	/// </summary>
	public class doWorksheet : doBase
	{
		public const string TABLE_NAME = "Worksheet";
		#region Core database methods (Insert)
		public override bool Cacheable => true;

		public void Insert(SqlDatabaseScope scope, dorWorksheet dor)
		{
			if (m_insert == null) {
				// The batch inserts the worksheet and then selects the ID and DBTimeStamp of that
				// new row via SCOPE_IDENTITY(). The reader below copies those values into the
				// record.
				m_insert = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet (" +
						" Style," +
						" EffectiveDate," +
						" Status," +
						" Notes," +
						" Title," +
						" FromDate" +
					" ) VALUES (" +
						"@Style," +
						"@EffectiveDate," +
						"@Status," +
						"@Notes," +
						"@Title," +
						"@FromDate" +
					" ); " +
					"SELECT ID, DBTimeStamp FROM Worksheet WHERE (ID = SCOPE_IDENTITY())");
				// Parameters are declared only when the command is first built, so repeated calls
				// don't add them twice.
				addInsertParameters(m_insert);
			}
			SmartCommand cmd = new SmartCommand(m_insert);
			addInsertValues(cmd, dor);
			using (SmartDataReader r = new SmartDataReader(scope.ExecuteReader(m_insert), TABLE_NAME)) {
				// Runs before the generated values are copied back. AcceptChanges follows once the
				// record holds its ID and TimeStamp.
				r.TestConcurrency(true);
				dor.ID = r.GetInt32("ID");
				dor.TimeStamp = r.GetTimeStamp("DBTimeStamp");
			}
			dor.AcceptChanges();
		}
		/// <summary>
		/// Notes may be up to 255 characters and Title up to 50, both NVarChar; both dates are
		/// typed DateTime.
		/// </summary>
		private static void addInsertParameters(SqlCommand insert)
		{
			insert.Parameters.AddRange(new SqlParameter[] {
					new SqlParameter("@Style", SqlDbType.Int),
					new SqlParameter("@EffectiveDate", SqlDbType.DateTime),
					new SqlParameter("@Status", SqlDbType.Int),
					new SqlParameter("@Notes", SqlDbType.NVarChar, 255),
					new SqlParameter("@Title", SqlDbType.NVarChar, 50),
					new SqlParameter("@FromDate", SqlDbType.DateTime)
				});
		}
		private static void addInsertValues(SmartCommand cmd, dorWorksheet dor)
		{
			cmd.SetParamValue("@Style", dor.Style);
			cmd.SetParamValue("@EffectiveDate", dor.EffectiveDate);
			cmd.SetParamValue("@Status", dor.Status);
			// Notes and FromDate, the two members that may hold no value, go through
			// SetParamNullValue instead of SetParamValue. FromDate is a nullable DateTime.
			cmd.SetParamNullValue("@Notes", dor.Notes);
			cmd.SetParamValue("@Title", dor.Title);
			cmd.SetParamNullValue("@FromDate", dor.FromDate);
		}
		#endregion Core database methods (Insert)

		#region WorksheetStore (Create)
		public void CreateStore(SqlDatabaseScope scope, int ID, int storeID)
		{
			if (m_createStore == null) {
				// Inserts one WorksheetStore row for each Store row except the one whose ID equals
				// storeID. For example, with stores 1, 2 and 3 and storeID 2, the worksheet gets
				// rows for stores 1 and 3. With a single store equal to storeID, nothing is
				// inserted.
				m_createStore = scope.Database.GetSqlStringCommand(
					"INSERT INTO WorksheetStore (" +
						"WorksheetID, StoreID" +
					") " +
					"SELECT @ID, ID FROM Store " +
					"WHERE ID <> @StoreID");
				m_createStore.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@StoreID", SqlDbType.Int)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createStore);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@StoreID", storeID);
			// Runs as a non-query, so no rows are read back and this method does not learn how
			// many store rows were added.
			scope.ExecuteNonQuery(m_createStore);
		}
		#endregion WorksheetStore (Create)

		#region WorksheetItem (Create)
		public void CreateItem(SqlDatabaseScope scope, int ID, int itemID)
		{
			if (m_createItem == null) {
				// Writes the same table and statement as CreateEntry250, but through its own
				// cached command.
				m_createItem = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemUpdate (" +
						"WorksheetID, ItemID" +
					") VALUES (" +
						"@ID, @ItemID" +
					")");
				m_createItem.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createItem);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			scope.ExecuteNonQuery(m_createItem);
		}
		#endregion Worksheet_ItemUpdate (Create)

		#region 250 - ItemUpdate
		public void CreateEntry250(SqlDatabaseScope scope, int ID, int itemID)
		{
			if (m_createEntry250 == null) {
				// Adds one item row to Worksheet_ItemUpdate, carrying only the worksheet and item
				// IDs.
				m_createEntry250 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemUpdate (" +
						"WorksheetID, ItemID" +
					") VALUES (" +
						"@ID, @ItemID" +
					")");
				m_createEntry250.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry250);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			scope.ExecuteNonQuery(m_createEntry250);
		}
		#endregion 250 - ItemUpdate

		#region 301 - ItemSalePrices
		public void CreateEntry301(
			SqlDatabaseScope scope,
			int ID,
			int itemID,
			decimal salePrice,
			DateTime saleStartDate,
			DateTime saleEndDate)
		{
			if (m_createEntry301 == null) {
				// DetailID is always written as the literal 0. Only the item, the sale price and
				// the sale date range come from the caller.
				m_createEntry301 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_SalePrices (" +
						"WorksheetID, ItemID, SalePrice, SaleStartDate, SaleEndDate, DetailID" +
					" ) VALUES (" +
						"@ID, @ItemID, @SalePrice, @SaleStartDate, @SaleEndDate, 0" +
					")");
				m_createEntry301.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@SalePrice", SqlDbType.Money),
						new SqlParameter("@SaleStartDate", SqlDbType.DateTime),
						new SqlParameter("@SaleEndDate", SqlDbType.DateTime)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry301);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@SalePrice", salePrice);
			cmd.SetParamValue("@SaleStartDate", saleStartDate);
			cmd.SetParamValue("@SaleEndDate", saleEndDate);
			scope.ExecuteNonQuery(m_createEntry301);
		}
		#endregion 301 - ItemSalePrices

		#region 302 - ItemCost
		public void CreateEntry302(SqlDatabaseScope scope, int ID, int itemID, decimal cost)
		{
			if (m_createEntry302 == null) {
				// Stores one cost per item for this worksheet, sent as Money.
				m_createEntry302 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemCost (" +
						"WorksheetID, ItemID, Cost" +
					") VALUES (" +
						"@ID, @ItemID, @Cost" +
					")");
				m_createEntry302.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@Cost", SqlDbType.Money)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry302);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@Cost", cost);
			scope.ExecuteNonQuery(m_createEntry302);
		}
		#endregion 302 - ItemCost

		#region 304 - ItemPrice
		public void CreateEntry304(SqlDatabaseScope scope, int ID, int itemID, decimal price)
		{
			if (m_createEntry304 == null) {
				// As in the sale-price entry, DetailID is fixed at 0.
				m_createEntry304 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemPrice (" +
						"WorksheetID, ItemID, Price, DetailID" +
					") VALUES (" +
						"@ID, @ItemID, @Price, 0" +
					")");
				m_createEntry304.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@Price", SqlDbType.Money)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry304);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@Price", price);
			scope.ExecuteNonQuery(m_createEntry304);
		}
		#endregion 304 - ItemPrice

		#region 305 - ItemPriceLevel
		public void CreateEntry305(
			SqlDatabaseScope scope,
			int ID,
			int itemID,
			decimal priceA,
			decimal priceB,
			decimal priceC)
		{
			if (m_createEntry305 == null) {
				// The three price levels are stored side by side in one row, each typed Money.
				m_createEntry305 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemPriceLevel (" +
						"WorksheetID, ItemID, PriceA, PriceB, PriceC" +
					") VALUES (" +
						"@ID, @ItemID, @PriceA, @PriceB, @PriceC" +
					")");
				m_createEntry305.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@PriceA", SqlDbType.Money),
						new SqlParameter("@PriceB", SqlDbType.Money),
						new SqlParameter("@PriceC", SqlDbType.Money)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry305);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@PriceA", priceA);
			cmd.SetParamValue("@PriceB", priceB);
			cmd.SetParamValue("@PriceC", priceC);
			scope.ExecuteNonQuery(m_createEntry305);
		}
		#endregion 305 - ItemPriceLevel

		#region 306 - ItemPriceLimit
		public void CreateEntry306(
			SqlDatabaseScope scope,
			int ID,
			int itemID,
			decimal priceLowerBound,
			decimal priceUpperBound)
		{
			if (m_createEntry306 == null) {
				// The column list puts the upper bound before the lower, while the arguments come
				// lower first. Values are bound by parameter name, so priceLowerBound still lands
				// in PriceLowerBound.
				m_createEntry306 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemPriceLimit (" +
						"WorksheetID, ItemID, PriceUpperBound, PriceLowerBound" +
					") VALUES (" +
						"@ID, @ItemID, @PriceUpperBound, @PriceLowerBound" +
					")");
				m_createEntry306.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@PriceUpperBound", SqlDbType.Money),
						new SqlParameter("@PriceLowerBound", SqlDbType.Money)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry306);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@PriceLowerBound", priceLowerBound);
			cmd.SetParamValue("@PriceUpperBound", priceUpperBound);
			scope.ExecuteNonQuery(m_createEntry306);
		}
		#endregion 306 - ItemPriceLimit

		#region 308 - ItemRestock
		public void CreateEntry308(
			SqlDatabaseScope scope,
			int ID,
			int itemID,
			double reorderPoint,
			double restockLevel)
		{
			if (m_createEntry308 == null) {
				// Reorder point and restock level are sent as Float from double arguments, not as
				// Money.
				m_createEntry308 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemRestock (" +
						"WorksheetID, ItemID, ReorderPoint, RestockLevel" +
					") VALUES (" +
						"@ID, @ItemID, @ReorderPoint, @RestockLevel" +
					")");
				m_createEntry308.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@ReorderPoint", SqlDbType.Float),
						new SqlParameter("@RestockLevel", SqlDbType.Float)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry308);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@ReorderPoint", reorderPoint);
			cmd.SetParamValue("@RestockLevel", restockLevel);
			scope.ExecuteNonQuery(m_createEntry308);
		}
		#endregion 308 - ItemRestock

		#region 320 - ItemTax
		public void CreateEntry320(SqlDatabaseScope scope, int ID, int itemID, int taxID)
		{
			if (m_createEntry320 == null) {
				// Links the item to a tax by the tax's ID for this worksheet.
				m_createEntry320 = scope.Database.GetSqlStringCommand(
					"INSERT INTO Worksheet_ItemTax (" +
						"WorksheetID, ItemID, TaxID" +
					") VALUES (" +
						"@ID, @ItemID, @TaxID" +
					")");
				m_createEntry320.Parameters.AddRange(new SqlParameter[] {
						new SqlParameter("@ID", SqlDbType.Int),
						new SqlParameter("@ItemID", SqlDbType.Int),
						new SqlParameter("@TaxID", SqlDbType.Int)
					});
			}
			SmartCommand cmd = new SmartCommand(m_createEntry320);
			cmd.SetParamValue("@ID", ID);
			cmd.SetParamValue("@ItemID", itemID);
			cmd.SetParamValue("@TaxID", taxID);
			scope.ExecuteNonQuery(m_createEntry320);
		}
		#endregion 320 - ItemTax

		#region SQL statements
		/// <summary>
		/// Each field caches one statement. It is null until the matching method first runs, and
		/// every later call on this instance reuses it.
		/// </summary>
		private SqlCommand m_insert;
		private SqlCommand m_createStore;
		private SqlCommand m_createItem;
		private SqlCommand m_createEntry250;
		private SqlCommand m_createEntry301;
		private SqlCommand m_createEntry302;
		private SqlCommand m_createEntry304;
		private SqlCommand m_createEntry305;
		private SqlCommand m_createEntry306;
		private SqlCommand m_createEntry308;
		private SqlCommand m_createEntry320;
		#endregion SQL statements
	}
}
