/*
 * Reads and writes rows of the Item table with parameterized SQL, and maps each row onto
 * dorItemBase (core columns) or dorItem (all columns plus codes looked up in the supplier, item,
 * message and quantity-discount tables). The static Select overloads build their queries through
 * TableSelectBuilder and stream rows through SmartDataReader into FillRecord. The instance methods
 * Get, GetBase and FillRelation fetch a single row with commands that are built on first use and
 * kept in fields. Update chooses between Test, Insert and Modify by record state, and all three
 * use LastUpdated as the concurrency token. A positive product argument swaps the Inactive column
 * for an inverted Active column and moves sale dates between UTC in storage and local time in
 * memory.
 */
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;
using System;
using System.Data;
using System.Data.SqlClient;

namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Data access object for the Item table. Its command fields make each instance stateful, so a
    /// single instance holds one set of prepared commands.
    /// </summary>
    public class doItem : doBase
    {
        /// <summary>
        /// Table name passed to every SmartDataReader this class opens.
        /// </summary>
        public const string TABLE_NAME = "Item";
        public const int TABLE_ID = 951001020;
        /// <summary>
        /// Core column list, the same one the single-row and paged queries use before the Active or
        /// Inactive column is appended. It does not end with a status column; callers append one.
        /// </summary>
        private const string SQL_SELECT1 = "A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID";
        /// <summary>
        /// Remaining Item columns that make up a full dorItem. The list starts with a comma so it
        /// can be concatenated directly after the core list.
        /// </summary>
        private const string SQL_SELECT2 = ", A.ExtendedDescription, A.UnitOfMeasure, A.MessageID, A.SubCategoryID, A.SupplierID, A.TaxID, A.QuantityDiscountID, A.PriceA, A.PriceB, A.PriceC, A.PriceLowerBound, A.PriceUpperBound, A.MSRP, A.BuydownPrice, A.BuydownQuantity, A.LastCost, A.ReplacementCost, A.ReorderPoint, A.RestockLevel, A.Weight, A.TareWeight, A.TareWeightPercent, A.TagAlongItem, A.TagAlongQuantity, A.ParentItem, A.ParentQuantity, A.BarcodeFormat, A.SaleType, A.SalePrice, A.SaleStartDate, A.SaleEndDate, A.SaleScheduleID, A.BlockSalesType, A.BlockSalesScheduleID, A.BlockSalesReason, A.BlockSalesAfterDate, A.BlockSalesBeforeDate, A.CommissionMode, A.CommissionAmount, A.CommissionMaximum, A.CommissionPercentProfit, A.CommissionPercentSale, A.SerialNumberCount, A.Taxable, A.PriceMustBeEntered, A.QuantityEntryNotAllowed, A.FoodStampable, A.ItemNotDiscountable, A.WebItem, A.DoNotOrder, A.Consignment, A.UsuallyShip, A.Notes, A.PictureName, A.DateCreated, A.LastSold, A.LastReceived, A.LastCounted, A.DBTimeStamp";
        /// <summary>
        /// Lookup columns that are valid only together with the LEFT OUTER JOINs built in the
        /// relation Select and in FillRelation, where the aliases S, TI, PI, IM and QD are defined.
        /// </summary>
        private const string SQL_SELECT3 = ", S.Code AS SupplierCode, TI.ItemLookupCode AS TagAlongCode, PI.ItemLookupCode AS ParentCode, IM.Title AS MessageCode, QD.ID AS QuantityDiscountItem";

        /// <summary>
        /// Full-row query by ID. It is built on the first Get call and reused afterwards. The
        /// Active or Inactive column chosen from that first call's product stays in the cached
        /// text.
        /// </summary>
        private SqlCommand cmdGet;

        /// <summary>
        /// Core-columns query by numeric ID, cached the same way as cmdGet. The status column comes
        /// from the first call's product.
        /// </summary>
        private SqlCommand cmdGetBaseById;

        /// <summary>
        /// Core-columns query by ItemLookupCode, cached on first use of the string overload of
        /// GetBase.
        /// </summary>
        private SqlCommand cmdGetBaseByCode;

        /// <summary>
        /// Lookup-only query for one item. It takes no product-dependent columns, so the cached
        /// text is valid for any product.
        /// </summary>
        private SqlCommand cmdRelation;

        /// <summary>
        /// Concurrency probe that matches a row only when both ID and LastUpdated are unchanged.
        /// </summary>
        private SqlCommand cmdTest;

        /// <summary>
        /// Insert statement. Parameters are declared once, and only their values change between
        /// calls.
        /// </summary>
        private SqlCommand cmdInsert;

        /// <summary>
        /// Update statement. It carries its own ID and timestamp parameters in addition to those
        /// added by SaveParams.
        /// </summary>
        private SqlCommand cmdUpdate;

        /// <summary>
        /// Always reports true, which marks this table's data access object as cacheable to the
        /// base class.
        /// </summary>
        public override bool Cacheable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Paged read of core columns. Returns null when BuildPaging declines to build a query.
        /// Otherwise returns the records along with the page count and total record count that
        /// paging reported.
        /// </summary>
        public static dolRecord<dorItemBase> Select(
          SqlDatabaseScope scope,
          rrTableQuery query,
          int ID,
          string param,
          int product)
        {
            // Appends Active when product is positive and Inactive otherwise. FillRecord reads
            // whichever of the two columns this picks, so both must use the same product value.
            rrSelectQuery select = new rrSelectQuery("A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive"));
            // Passes true as the third argument only when no specific ID was requested (ID <= 0).
            // For example, ID 0 passes true and ID 42 passes false.
            TableSelectBuilder tableSelectBuilder = new TableSelectBuilder(scope, query, ID <= 0);
            var items = new System.Collections.Generic.List<dorItemBase>();
            int pages;
            int recordCount;
            // BuildPaging fills pages and recordCount through out parameters. A false return stops
            // the read before any command is executed.
            if (!tableSelectBuilder.BuildPaging(select, ID, param, out pages, out recordCount))
                return null;
            // The reader wraps the command result, and the finally block below disposes it even if
            // FillRecord throws partway through.
            SmartDataReader smartDataReader = new SmartDataReader(scope.ExecuteReader(tableSelectBuilder.Command), "Item");
            try
            {
                while (smartDataReader.Read())
                {
                    dorItemBase dorItemBase = new dorItemBase();
                    FillRecord(smartDataReader, dorItemBase, product);
                    items.Add(dorItemBase);
                }
            }
            finally
            {
                if (smartDataReader != null)
                    smartDataReader.Dispose();
            }
            // When paging reported at least one page, the page count is recalculated from the
            // select and the number of rows actually read. A zero page count is passed through
            // unchanged.
            if (pages > 0)
                pages = tableSelectBuilder.CountPages(select, items.Count);
            return new dolRecord<dorItemBase>(items.ToArray(), pages, recordCount);
        }

        /// <summary>
        /// Core-columns read with no filter. It forwards null for both the filter and the
        /// parameters.
        /// </summary>
        public static dorItemBase[] Select(
          SqlDatabaseScope scope,
          rrTableQuery query,
          int product)
        {
            return Select(scope, query, product, null, null);
        }

        /// <summary>
        /// Core-columns read with an optional SQL filter and its parameter values. Unlike the paged
        /// overload, this one never returns null; it returns an empty array when no rows match.
        /// </summary>
        public static dorItemBase[] Select(
          SqlDatabaseScope scope,
          rrTableQuery query,
          int product,
          string filter,
          params SqlParamValue[] parameters)
        {
            // The filter text and parameter values travel on the query object, so names used in
            // filter must match the parameters supplied.
            rrSelectQuery select = new rrSelectQuery("A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive"))
            {
                Filter = filter,
                Parameters = parameters
            };
            // Always passes true, the value the paged overload uses when no single ID is targeted.
            TableSelectBuilder tableSelectBuilder = new TableSelectBuilder(scope, query, true);
            // BuildSelect places the finished command on tableSelectBuilder.Command, which is
            // executed next.
            tableSelectBuilder.BuildSelect(select);
            var items = new System.Collections.Generic.List<dorItemBase>();
            SmartDataReader smartDataReader = new SmartDataReader(scope.ExecuteReader(tableSelectBuilder.Command), "Item");
            try
            {
                while (smartDataReader.Read())
                {
                    dorItemBase dorItemBase = new dorItemBase();
                    FillRecord(smartDataReader, dorItemBase, product);
                    items.Add(dorItemBase);
                }
            }
            finally
            {
                if (smartDataReader != null)
                    smartDataReader.Dispose();
            }
            // Rows are returned in the order the reader produced them.
            return items.ToArray();
        }

        /// <summary>
        /// Full-record read with no filter. The relation flag controls whether lookup codes are
        /// joined in.
        /// </summary>
        public static dorItem[] Select(
           SqlDatabaseScope scope,
           rrTableQuery query,
          int product,
           bool relation)
        {
            return Select(scope, query, product, relation, null, null);
        }

        /// <summary>
        /// Full-record read. The select always holds every Item column, and the lookup joins are
        /// added only when relation is true.
        /// </summary>
        public static dorItem[] Select(
          SqlDatabaseScope scope,
          rrTableQuery query,
          int product,
          bool relation,
          string filter,
          params SqlParamValue[] parameters)
        {
            // Joins core columns, the status column picked by product, and the remaining columns.
            // The column set must match what FillRecord for dorItem reads.
            rrSelectQuery select = new rrSelectQuery("A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive") + ", A.ExtendedDescription, A.UnitOfMeasure, A.MessageID, A.SubCategoryID, A.SupplierID, A.TaxID, A.QuantityDiscountID, A.PriceA, A.PriceB, A.PriceC, A.PriceLowerBound, A.PriceUpperBound, A.MSRP, A.BuydownPrice, A.BuydownQuantity, A.LastCost, A.ReplacementCost, A.ReorderPoint, A.RestockLevel, A.Weight, A.TareWeight, A.TareWeightPercent, A.TagAlongItem, A.TagAlongQuantity, A.ParentItem, A.ParentQuantity, A.BarcodeFormat, A.SaleType, A.SalePrice, A.SaleStartDate, A.SaleEndDate, A.SaleScheduleID, A.BlockSalesType, A.BlockSalesScheduleID, A.BlockSalesReason, A.BlockSalesAfterDate, A.BlockSalesBeforeDate, A.CommissionMode, A.CommissionAmount, A.CommissionMaximum, A.CommissionPercentProfit, A.CommissionPercentSale, A.SerialNumberCount, A.Taxable, A.PriceMustBeEntered, A.QuantityEntryNotAllowed, A.FoodStampable, A.ItemNotDiscountable, A.WebItem, A.DoNotOrder, A.Consignment, A.UsuallyShip, A.Notes, A.PictureName, A.DateCreated, A.LastSold, A.LastReceived, A.LastCounted, A.DBTimeStamp")
            {
                Filter = filter,
                Parameters = parameters
            };
            // The extra columns and the joins have to be added together, because the select list
            // refers to the aliases that the joins define.
            if (relation)
            {
                // The added column names are the ones RelationRecord reads by name.
                select.Select = select.Select + ", S.Code AS SupplierCode, TI.ItemLookupCode AS TagAlongCode, PI.ItemLookupCode AS ParentCode, IM.Title AS MessageCode, QD.ID AS QuantityDiscountItem";
                // Every join is LEFT OUTER, so items without a supplier, tag-along, parent,
                // message or matching discount still come back. The discount join matches only QD
                // rows with Type = 0.
                select.Join = "LEFT OUTER JOIN Supplier AS S ON A.SupplierID = S.ID LEFT OUTER JOIN Item AS TI ON A.TagAlongItem = TI.ID LEFT OUTER JOIN Item AS PI ON A.ParentItem = PI.ID LEFT OUTER JOIN ItemMessage AS IM ON A.MessageID = IM.ID LEFT OUTER JOIN QuantityDiscount AS QD ON A.QuantityDiscountID = QD.ID AND QD.Type = 0";
                // Relation map in table:column pairs, one per foreign key resolved above. The
                // quantity discount join has no entry here.
                select.Related = "Supplier:SupplierID;Item:TagAlongItem;Item:ParentItem;ItemMessage:MessageID";
            }

            TableSelectBuilder tableSelectBuilder = new TableSelectBuilder(scope, query, true);
            tableSelectBuilder.BuildSelect(select);
            var items = new System.Collections.Generic.List<dorItem>();
            SmartDataReader smartDataReader = new SmartDataReader(scope.ExecuteReader(tableSelectBuilder.Command), "Item");
            try
            {
                while (smartDataReader.Read())
                {
                    dorItem dorItem = new dorItem();
                    FillRecord(smartDataReader, dorItem, product);
                    // RelationRecord may run only when the joins were added, since otherwise the
                    // lookup columns are missing from the row.
                    if (relation)
                        RelationRecord(smartDataReader, dorItem);
                    items.Add(dorItem);
                }
            }
            finally
            {
                if (smartDataReader != null)
                    smartDataReader.Dispose();
            }
            return items.ToArray();
        }

        /// <summary>
        /// Returns the full record for one ID, or null when no row matches. Lookup codes are not
        /// filled here; FillRelation does that separately.
        /// </summary>
        public dorItem Get(SqlDatabaseScope scope, int ID, int product)
        {
            // The command is built only once per instance, so its text reflects the product passed
            // on the first call.
            if (cmdGet == null)
            {
                cmdGet = scope.Database.GetSqlStringCommand("SELECT A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive") + ", A.ExtendedDescription, A.UnitOfMeasure, A.MessageID, A.SubCategoryID, A.SupplierID, A.TaxID, A.QuantityDiscountID, A.PriceA, A.PriceB, A.PriceC, A.PriceLowerBound, A.PriceUpperBound, A.MSRP, A.BuydownPrice, A.BuydownQuantity, A.LastCost, A.ReplacementCost, A.ReorderPoint, A.RestockLevel, A.Weight, A.TareWeight, A.TareWeightPercent, A.TagAlongItem, A.TagAlongQuantity, A.ParentItem, A.ParentQuantity, A.BarcodeFormat, A.SaleType, A.SalePrice, A.SaleStartDate, A.SaleEndDate, A.SaleScheduleID, A.BlockSalesType, A.BlockSalesScheduleID, A.BlockSalesReason, A.BlockSalesAfterDate, A.BlockSalesBeforeDate, A.CommissionMode, A.CommissionAmount, A.CommissionMaximum, A.CommissionPercentProfit, A.CommissionPercentSale, A.SerialNumberCount, A.Taxable, A.PriceMustBeEntered, A.QuantityEntryNotAllowed, A.FoodStampable, A.ItemNotDiscountable, A.WebItem, A.DoNotOrder, A.Consignment, A.UsuallyShip, A.Notes, A.PictureName, A.DateCreated, A.LastSold, A.LastReceived, A.LastCounted, A.DBTimeStamp FROM Item AS A WHERE (A.ID = @ID) ");
                cmdGet.Parameters.AddRange(new SqlParameter[1]
                {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }
            // Only the parameter value changes between calls on the cached command.
            scope.Database.SetParamValue(cmdGet, "@ID", ID);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdGet), "Item"))
            {
                dorItem dorItem = null;
                // Only the first row is read. ID identifies a single row, so at most one is
                // expected.
                if (dataReader.Read())
                {
                    dorItem = new dorItem();
                    FillRecord(dataReader, dorItem, product);
                }
                return dorItem;
            }
        }

        /// <summary>
        /// Fills the lookup codes of an already loaded record with a separate query keyed by
        /// dor.ID. dor must therefore be loaded first, because RelationRecord also reads its
        /// SupplierID, TagAlongItem, ParentItem and MessageID.
        /// </summary>
        public void FillRelation(SqlDatabaseScope scope, dorItem dor)
        {
            if (cmdRelation == null)
            {
                // Uses the same joins and aliases as the relation Select, so RelationRecord can
                // read the same column names.
                cmdRelation = scope.Database.GetSqlStringCommand("SELECT A.ID , S.Code AS SupplierCode, TI.ItemLookupCode AS TagAlongCode, PI.ItemLookupCode AS ParentCode, IM.Title AS MessageCode, QD.ID AS QuantityDiscountItem FROM Item AS A LEFT OUTER JOIN Supplier AS S ON A.SupplierID = S.ID LEFT OUTER JOIN Item AS TI ON A.TagAlongItem = TI.ID LEFT OUTER JOIN Item AS PI ON A.ParentItem = PI.ID LEFT OUTER JOIN ItemMessage AS IM ON A.MessageID = IM.ID LEFT OUTER JOIN QuantityDiscount AS QD ON A.QuantityDiscountID = QD.ID AND QD.Type = 0 WHERE (A.ID = @ID) ");
                cmdRelation.Parameters.AddRange(new SqlParameter[1]
                {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }
            scope.Database.SetParamValue(cmdRelation, "@ID", dor.ID);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdRelation), "Item"))
            {
                // When no row matches, dor is left unchanged.
                if (dataReader.Read())
                    RelationRecord(dataReader, dor);
            }
        }

        /// <summary>
        /// Returns core columns for one numeric ID, or null when none matches.
        /// </summary>
        public dorItemBase GetBase(SqlDatabaseScope scope, int ID, int product)
        {
            if (cmdGetBaseById == null)
            {
                // Core columns plus the product-chosen status column, which is enough for the
                // dorItemBase overload of FillRecord.
                cmdGetBaseById = scope.Database.GetSqlStringCommand("SELECT A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive") + " FROM Item AS A WHERE (A.ID = @ID) ");
                cmdGetBaseById.Parameters.AddRange(new SqlParameter[1]
                {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }
            scope.Database.SetParamValue(cmdGetBaseById, "@ID", ID);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdGetBaseById), "Item"))
            {
                dorItemBase dorItemBase = null;
                if (dataReader.Read())
                {
                    dorItemBase = new dorItemBase();
                    FillRecord(dataReader, dorItemBase, product);
                }
                return dorItemBase;
            }
        }

        public dorItemBase GetBase(SqlDatabaseScope scope, string ID, int product)
        {
            if (cmdGetBaseByCode == null)
            {
                // If several rows share a lookup code, only the first one the reader returns is
                // mapped.
                cmdGetBaseByCode = scope.Database.GetSqlStringCommand("SELECT A.ID AS ID, A.HQID, A.LastUpdated, A.ItemLookupCode, A.Description, A.BinLocation, A.SubDescription1, A.SubDescription2, A.SubDescription3, A.ItemType, A.Price, A.Cost, A.Quantity, A.QuantityCommitted, A.DepartmentID, A.CategoryID" + ((product > 0) ? ", A.Active" : ", A.Inactive") + " FROM Item AS A WHERE (A.ItemLookupCode = @ID) ");
                cmdGetBaseByCode.Parameters.AddRange(new SqlParameter[1]
                {
                    new SqlParameter("@ID", SqlDbType.NVarChar, 25)
                });
            }
            scope.Database.SetParamValue(cmdGetBaseByCode, "@ID", ID);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdGetBaseByCode), "Item"))
            {
                dorItemBase dorItemBase = null;
                if (dataReader.Read())
                {
                    dorItemBase = new dorItemBase();
                    FillRecord(dataReader, dorItemBase, product);
                }
                return dorItemBase;
            }
        }

        /// <summary>
        /// Maps the core columns onto dor. Its columns are shared by every query in this class.
        /// </summary>
        private static void FillRecord(SmartDataReader dr, dorItemBase dor, int product)
        {
            dor.ID = dr.GetInt32("ID");
            dor.HQID = dr.GetInt32("HQID");
            dor.LastUpdated = dr.GetDateTime("LastUpdated");
            dor.ItemLookupCode = dr.GetString("ItemLookupCode");
            dor.Description = dr.GetString("Description");
            dor.BinLocation = dr.GetString("BinLocation");
            dor.SubDescription1 = dr.GetString("SubDescription1");
            dor.SubDescription2 = dr.GetString("SubDescription2");
            dor.SubDescription3 = dr.GetString("SubDescription3");
            // ItemType falls back to the enum default when the reader cannot produce a value.
            dor.ItemType = dr.GetEnum<ItemType>("ItemType", default(ItemType));
            // With a positive product the row carries Active, so it is inverted into Inactive. For
            // example, Active = 1 gives Inactive = false. Otherwise Inactive is read as it is.
            if (product > 0)
                dor.Inactive = !dr.GetBoolean("Active");
            else
                dor.Inactive = dr.GetBoolean("Inactive");
            dor.Price = dr.GetDecimal("Price");
            dor.Cost = dr.GetDecimal("Cost");
            dor.Quantity = dr.GetDouble("Quantity");
            dor.QuantityCommitted = dr.GetDouble("QuantityCommitted");
            dor.DepartmentID = dr.GetInt32("DepartmentID");
            dor.CategoryID = dr.GetInt32("CategoryID");
        }

        /// <summary>
        /// Maps every column of a full row. The core part goes through the base overload, and this
        /// method then adds the rest.
        /// </summary>
        private static void FillRecord(SmartDataReader dr, dorItem dor, int product)
        {
            // The cast picks the dorItemBase overload explicitly. Without it, overload resolution
            // would call this method again.
            FillRecord(dr, (dorItemBase)dor, product);
            dor.ExtendedDescription = dr.GetString("ExtendedDescription");
            dor.UnitOfMeasure = dr.GetString("UnitOfMeasure");
            dor.MessageID = dr.GetInt32("MessageID");
            dor.SubCategoryID = dr.GetInt32("SubCategoryID");
            dor.SupplierID = dr.GetInt32("SupplierID");
            dor.TaxID = dr.GetInt32("TaxID");
            dor.QuantityDiscountID = dr.GetInt32("QuantityDiscountID");
            dor.PriceA = dr.GetDecimal("PriceA");
            dor.PriceB = dr.GetDecimal("PriceB");
            dor.PriceC = dr.GetDecimal("PriceC");
            dor.PriceLowerBound = dr.GetDecimal("PriceLowerBound");
            dor.PriceUpperBound = dr.GetDecimal("PriceUpperBound");
            dor.MSRP = dr.GetDecimal("MSRP");
            dor.BuydownPrice = dr.GetDecimal("BuydownPrice");
            dor.BuydownQuantity = dr.GetDouble("BuydownQuantity");
            dor.LastCost = dr.GetDecimal("LastCost");
            dor.ReplacementCost = dr.GetDecimal("ReplacementCost");
            dor.ReorderPoint = dr.GetDouble("ReorderPoint");
            dor.RestockLevel = dr.GetDouble("RestockLevel");
            dor.Weight = dr.GetDouble("Weight");
            dor.TareWeight = dr.GetDouble("TareWeight");
            dor.TareWeightPercent = dr.GetDouble("TareWeightPercent");
            dor.TagAlongItem = dr.GetInt32("TagAlongItem");
            dor.TagAlongQuantity = dr.GetDouble("TagAlongQuantity");
            dor.ParentItem = dr.GetInt32("ParentItem");
            dor.ParentQuantity = dr.GetDouble("ParentQuantity");
            // Read as a byte, matching the TinyInt type declared for @BarcodeFormat in SaveParams.
            dor.BarcodeFormat = dr.GetByte("BarcodeFormat");
            dor.SaleType = dr.GetEnum<ItemSaleType>("SaleType", default(ItemSaleType));
            dor.SalePrice = dr.GetDecimal("SalePrice");
            // Sale and block-sales dates are nullable. A missing date stays null rather than
            // taking a default.
            dor.SaleStartDate = dr.GetNullDateTime("SaleStartDate");
            dor.SaleEndDate = dr.GetNullDateTime("SaleEndDate");
            dor.SaleScheduleID = dr.GetInt32("SaleScheduleID");
            dor.BlockSalesType = dr.GetEnum<ItemBlockSalesType>("BlockSalesType", default(ItemBlockSalesType));
            dor.BlockSalesBeforeDate = dr.GetNullDateTime("BlockSalesBeforeDate");
            dor.BlockSalesAfterDate = dr.GetNullDateTime("BlockSalesAfterDate");
            dor.BlockSalesScheduleID = dr.GetInt32("BlockSalesScheduleID");
            dor.BlockSalesReason = dr.GetString("BlockSalesReason");
            // CommissionMode falls back to ItemCommissionMode.None rather than the enum default.
            dor.CommissionMode = dr.GetEnum<ItemCommissionMode>("CommissionMode", ItemCommissionMode.None);
            dor.CommissionAmount = dr.GetDecimal("CommissionAmount");
            dor.CommissionMaximum = dr.GetDecimal("CommissionMaximum");
            dor.CommissionPercentProfit = dr.GetSingle("CommissionPercentProfit");
            dor.CommissionPercentSale = dr.GetSingle("CommissionPercentSale");
            // Read as a byte even though SaveParams declares @SerialNumberCount as Int.
            dor.SerialNumberCount = dr.GetByte("SerialNumberCount");
            dor.Taxable = dr.GetBoolean("Taxable");
            dor.PriceMustBeEntered = dr.GetBoolean("PriceMustBeEntered");
            dor.QuantityEntryNotAllowed = dr.GetBoolean("QuantityEntryNotAllowed");
            dor.FoodStampable = dr.GetBoolean("FoodStampable");
            dor.ItemNotDiscountable = dr.GetBoolean("ItemNotDiscountable");
            dor.WebItem = dr.GetBoolean("WebItem");
            dor.DoNotOrder = dr.GetBoolean("DoNotOrder");
            dor.Consignment = dr.GetBoolean("Consignment");
            dor.UsuallyShip = dr.GetString("UsuallyShip");
            // Notes uses the nullable string reader, matching SetParamNullValue for @Notes when
            // saving.
            dor.Notes = dr.GetNullString("Notes");
            dor.PictureName = dr.GetString("PictureName");
            dor.DateCreated = dr.GetDateTime("DateCreated");
            dor.LastSold = dr.GetNullDateTime("LastSold");
            dor.LastCounted = dr.GetNullDateTime("LastCounted");
            dor.LastReceived = dr.GetNullDateTime("LastReceived");
            // DBTimeStamp is kept as TimeStamp. The concurrency checks in Test and Modify compare
            // LastUpdated instead.
            dor.TimeStamp = dr.GetTimeStamp("DBTimeStamp");
            // With product <= 0 the dates are returned exactly as stored. The conversion below
            // applies only to positive products.
            if (product <= 0)
                return;
            // Converts stored dates to local time. SaveParams reverses this with ToUniversalTime
            // for the same product, so a value read and saved without edits round-trips to the
            // stored value.
            if (dor.SaleStartDate.HasValue)
                dor.SaleStartDate = dor.SaleStartDate.Value.ToLocalTime();
            if (dor.SaleEndDate.HasValue)
                dor.SaleEndDate = dor.SaleEndDate.Value.ToLocalTime();
            if (dor.BlockSalesBeforeDate.HasValue)
                dor.BlockSalesBeforeDate = dor.BlockSalesBeforeDate.Value.ToLocalTime();
            if (dor.BlockSalesAfterDate.HasValue)
                dor.BlockSalesAfterDate = dor.BlockSalesAfterDate.Value.ToLocalTime();
        }

        /// <summary>
        /// Copies the joined lookup codes onto dor and records whether its discount joined as a
        /// Type 0 quantity discount.
        /// </summary>
        private static void RelationRecord(SmartDataReader dr, dorItem dor)
        {
            // GetLookup is given the matching foreign key alongside each code column. The key
            // fields must already be set by FillRecord.
            dor.SupplierCode = dr.GetLookup("SupplierCode", dor.SupplierID);
            dor.TagAlongCode = dr.GetLookup("TagAlongCode", dor.TagAlongItem);
            dor.ParentCode = dr.GetLookup("ParentCode", dor.ParentItem);
            dor.MessageCode = dr.GetLookup("MessageCode", dor.MessageID);
            // QuantityDiscountItem holds QD.ID, which comes from the join that matches only Type 0
            // discounts.
            dor.QuantityDiscountItem = dr.GetInt32("QuantityDiscountItem");
            // When the read value is zero, QuantityDiscountID keeps its loaded value.
            if (dor.QuantityDiscountItem == 0)
                return;
            // Otherwise QuantityDiscountID is set to -1 as a marker, and SaveParams then writes
            // QuantityDiscountItem in its place. For example, discount 7 of Type 0 gives
            // QuantityDiscountItem 7 and QuantityDiscountID -1, and saving writes 7 back.
            dor.QuantityDiscountID = -1;
        }

        /// <summary>
        /// Saves one record according to its RecState. timestamp becomes the new LastUpdated on
        /// insert or modify. test enables the check for unchanged records, and concurrency enables
        /// the LastUpdated match on modify.
        /// </summary>
        public void Update(
          SqlDatabaseScope scope,
          dorItem dor,
          DateTime timestamp,
          bool test,
          bool concurrency,
          int product)
        {
            switch (dor.RecState)
            {
                // An unchanged record is written to nowhere. When test is set, it is only checked
                // against the stored LastUpdated.
                case DataRecState.Unchanged:
                    if (!test)
                        break;
                    Test(scope, dor);
                    break;
                // Insert and Modify both call AcceptChanges on success, so the record's state is
                // updated after the write.
                case DataRecState.New:
                    Insert(scope, dor, timestamp, product);
                    break;
                case DataRecState.Modified:
                    Modify(scope, dor, timestamp, concurrency, product);
                    break;
            }
        }

        /// <summary>
        /// Runs the probe query for dor's ID and LastUpdated, and passes the reader to
        /// TestConcurrency to judge the result.
        /// </summary>
        public void Test(SqlDatabaseScope scope, dorItem dor)
        {
            if (cmdTest == null)
            {
                cmdTest = scope.Database.GetSqlStringCommand("SELECT ID FROM Item WHERE (ID = @ID) AND (LastUpdated = @TimeStamp) ");
                cmdTest.Parameters.AddRange(new SqlParameter[2]
                {
                    new SqlParameter("@ID", SqlDbType.Int),
                    new SqlParameter("@TimeStamp", SqlDbType.DateTime)
                });
            }
            // Values are set through a SmartCommand wrapper around cmdTest, and cmdTest itself is
            // then executed.
            SmartCommand smartCommand = new SmartCommand(cmdTest);
            smartCommand.SetParamValue("@ID", dor.ID);
            smartCommand.SetParamValue("@TimeStamp", dor.LastUpdated);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdTest), "Item"))
                dataReader.TestConcurrency();
        }

        /// <summary>
        /// Inserts dor and reads back the new identity and LastUpdated from the same batch.
        /// LastUpdated and DateCreated both take timestamp.
        /// </summary>
        public void Insert(SqlDatabaseScope scope, dorItem dor, DateTime timestamp, int product)
        {
            if (cmdInsert == null)
            {
                // The inserted values fix HQID, Quantity, QuantityCommitted and LastCost at 0
                // whatever dor holds. The status column name is chosen by product, but it is
                // always fed from @Inactive.
                cmdInsert = scope.Database.GetSqlStringCommand("INSERT INTO Item ( HQID, LastUpdated, ItemLookupCode, Description, BinLocation, SubDescription1, SubDescription2, SubDescription3, ItemType, Price, Cost, Quantity, QuantityCommitted, DepartmentID, CategoryID, ExtendedDescription, UnitOfMeasure, MessageID, SubCategoryID, SupplierID, TaxID, QuantityDiscountID, PriceA, PriceB, PriceC, PriceLowerBound, PriceUpperBound, MSRP, BuydownPrice, BuydownQuantity, LastCost, ReplacementCost, ReorderPoint, RestockLevel, Weight, TareWeight, TareWeightPercent, TagAlongItem, TagAlongQuantity, ParentItem, ParentQuantity, BarcodeFormat, SaleType, SalePrice, SaleStartDate, SaleEndDate, SaleScheduleID, BlockSalesType, BlockSalesScheduleID, BlockSalesReason, BlockSalesAfterDate, BlockSalesBeforeDate, CommissionMode, CommissionAmount, CommissionMaximum, CommissionPercentProfit, CommissionPercentSale, SerialNumberCount, Taxable, PriceMustBeEntered, QuantityEntryNotAllowed, FoodStampable, ItemNotDiscountable, WebItem, DoNotOrder, Consignment, UsuallyShip, Notes, PictureName, DateCreated, " + ((product > 0) ? "Active" : "Inactive") + ") VALUES (0, @LastUpdated, @ItemLookupCode, @Description, @BinLocation, @SubDescription1, @SubDescription2, @SubDescription3, @ItemType, @Price, @Cost, 0, 0, @DepartmentID, @CategoryID, @ExtendedDescription, @UnitOfMeasure, @MessageID, @SubCategoryID, @SupplierID, @TaxID, @QuantityDiscountID, @PriceA, @PriceB, @PriceC, @PriceLowerBound, @PriceUpperBound, @MSRP, @BuydownPrice, @BuydownQuantity, 0, @ReplacementCost, @ReorderPoint, @RestockLevel, @Weight, @TareWeight, @TareWeightPercent, @TagAlongItem, @TagAlongQuantity, @ParentItem, @ParentQuantity, @BarcodeFormat, @SaleType, @SalePrice, @SaleStartDate, @SaleEndDate, @SaleScheduleID, @BlockSalesType, @BlockSalesScheduleID, @BlockSalesReason, @BlockSalesAfterDate, @BlockSalesBeforeDate, @CommissionMode, @CommissionAmount, @CommissionMaximum, @CommissionPercentProfit, @CommissionPercentSale, @SerialNumberCount, @Taxable, @PriceMustBeEntered, @QuantityEntryNotAllowed, @FoodStampable, @ItemNotDiscountable, @WebItem, @DoNotOrder, @Consignment, @UsuallyShip, @Notes, @PictureName, @DateCreated, @Inactive); SELECT ID, LastUpdated FROM Item WHERE (ID = SCOPE_IDENTITY())");
                // Only the two timestamp parameters belong to the insert alone. SaveParams adds
                // the rest once, when the command is first built.
                cmdInsert.Parameters.AddRange(new SqlParameter[2]
                {
                    new SqlParameter("@LastUpdated", SqlDbType.DateTime),
                    new SqlParameter("@DateCreated", SqlDbType.DateTime)
                });
                // Parameters are declared only while building the command. Adding them again on
                // every call would duplicate the names.
                SaveParams(cmdInsert, product);
            }
            SmartCommand smartCommand = new SmartCommand(cmdInsert);
            // Both timestamp parameters receive the same value, so a new row starts with
            // DateCreated equal to LastUpdated.
            smartCommand.SetParamValue("@LastUpdated", timestamp);
            smartCommand.SetParamValue("@DateCreated", timestamp);
            SaveParams(smartCommand, dor, product);
            SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdInsert), "Item");
            try
            {
                // TestConcurrency(true) is called before reading ID and LastUpdated from the
                // SELECT that follows the insert.
                dataReader.TestConcurrency(true);
                // Writing back the identity lets later Modify or FillRelation calls on dor address
                // the new row.
                dor.ID = dataReader.GetInt32("ID");
                dor.LastUpdated = dataReader.GetDateTime("LastUpdated");
            }
            finally
            {
                if (dataReader != null)
                    dataReader.Dispose();
            }
            // Marks dor as saved, but only after its ID and LastUpdated were copied from the
            // database.
            dor.AcceptChanges();
        }

        /// <summary>
        /// Updates every writable column of dor. When concurrency is true, the update applies only
        /// if the stored LastUpdated still equals dor.LastUpdated.
        /// </summary>
        public void Modify(
          SqlDatabaseScope scope,
          dorItem dor,
          DateTime timestamp,
          bool concurrency,
          int product)
        {
            if (cmdUpdate == null)
            {
                // When @TimeStamp is null, IsNull substitutes the row's own LastUpdated, so the
                // check is skipped. For example, with concurrency false the update matches
                // whenever the ID exists. The trailing SELECT returns the row's LastUpdated
                // whether or not the update matched.
                cmdUpdate = scope.Database.GetSqlStringCommand("UPDATE Item SET LastUpdated = @LastUpdated, ItemLookupCode = @ItemLookupCode, Description = @Description, BinLocation = @BinLocation, SubDescription1 = @SubDescription1, SubDescription2 = @SubDescription2, SubDescription3 = @SubDescription3, ItemType = @ItemType, Price = @Price, Cost = @Cost, DepartmentID = @DepartmentID, CategoryID = @CategoryID, ExtendedDescription = @ExtendedDescription, UnitOfMeasure = @UnitOfMeasure, MessageID = @MessageID, SubCategoryID = @SubCategoryID, SupplierID = @SupplierID, TaxID = @TaxID, QuantityDiscountID = @QuantityDiscountID, PriceA = @PriceA, PriceB = @PriceB, PriceC = @PriceC, PriceLowerBound = @PriceLowerBound, PriceUpperBound = @PriceUpperBound, MSRP = @MSRP, BuydownPrice = @BuydownPrice, BuydownQuantity = @BuydownQuantity, ReplacementCost = @ReplacementCost, ReorderPoint = @ReorderPoint, RestockLevel = @RestockLevel, Weight = @Weight, TareWeight = @TareWeight, TareWeightPercent = @TareWeightPercent, TagAlongItem = @TagAlongItem, TagAlongQuantity = @TagAlongQuantity, ParentItem = @ParentItem, ParentQuantity = @ParentQuantity, BarcodeFormat = @BarcodeFormat, SaleType = @SaleType, SalePrice = @SalePrice, SaleStartDate = @SaleStartDate, SaleEndDate = @SaleEndDate, SaleScheduleID = @SaleScheduleID, BlockSalesType = @BlockSalesType, BlockSalesScheduleID = @BlockSalesScheduleID, BlockSalesReason = @BlockSalesReason, BlockSalesAfterDate = @BlockSalesAfterDate, BlockSalesBeforeDate = @BlockSalesBeforeDate, CommissionMode = @CommissionMode, CommissionAmount = @CommissionAmount, CommissionMaximum = @CommissionMaximum, CommissionPercentProfit = @CommissionPercentProfit, CommissionPercentSale = @CommissionPercentSale, SerialNumberCount = @SerialNumberCount, Taxable = @Taxable, PriceMustBeEntered = @PriceMustBeEntered, QuantityEntryNotAllowed = @QuantityEntryNotAllowed, FoodStampable = @FoodStampable, ItemNotDiscountable = @ItemNotDiscountable, WebItem = @WebItem, DoNotOrder = @DoNotOrder, Consignment = @Consignment, UsuallyShip = @UsuallyShip, Notes = @Notes, PictureName = @PictureName, " + ((product > 0) ? "Active" : "Inactive") + " = @Inactive WHERE (ID = @ID) AND (LastUpdated = IsNull(@TimeStamp, LastUpdated)); SELECT LastUpdated FROM Item WHERE (ID = @ID)");
                // These three parameters are specific to the update. SaveParams supplies the
                // column parameters.
                cmdUpdate.Parameters.AddRange(new SqlParameter[3]
                {
                    new SqlParameter("@ID", SqlDbType.Int),
                    new SqlParameter("@TimeStamp", SqlDbType.DateTime),
                    new SqlParameter("@LastUpdated", SqlDbType.DateTime)
                });
                SaveParams(cmdUpdate, product);
            }
            SmartCommand smartCommand = new SmartCommand(cmdUpdate);
            smartCommand.SetParamValue("@ID", dor.ID);
            // Passing null here turns off the timestamp comparison in the WHERE clause, as traced
            // above.
            smartCommand.SetParamNullValue("@TimeStamp", concurrency ? dor.LastUpdated : (DateTime?)null);
            // timestamp becomes the new LastUpdated of the row when the update applies.
            smartCommand.SetParamValue("@LastUpdated", timestamp);
            SaveParams(smartCommand, dor, product);
            using (SmartDataReader dataReader = new SmartDataReader(scope.ExecuteReader(cmdUpdate), "Item"))
            {
                // TestConcurrency(true) runs on the reader over the trailing SELECT before
                // LastUpdated is read back.
                dataReader.TestConcurrency(true);
                // Refreshing LastUpdated from the row keeps the next concurrency comparison
                // aligned with what is stored.
                dor.LastUpdated = dataReader.GetDateTime("LastUpdated");
            }
            dor.AcceptChanges();
        }

        /// <summary>
        /// Declares the column parameters shared by the insert and update commands, with SQL types
        /// and sizes. The product argument is not used for the declarations.
        /// </summary>
        private static void SaveParams(SqlCommand cmd, int product)
        {
            // Names must match the placeholders in both statements and the values set by the
            // SmartCommand overload below. NVarChar sizes cap each text column, and int.MaxValue
            // is used for the long text fields.
            cmd.Parameters.AddRange(new SqlParameter[]
            {
                new SqlParameter("@ItemLookupCode", SqlDbType.NVarChar, 25),
                new SqlParameter("@Description", SqlDbType.NVarChar, 30),
                new SqlParameter("@BinLocation", SqlDbType.NVarChar, 20),
                new SqlParameter("@SubDescription1", SqlDbType.NVarChar, 30),
                new SqlParameter("@SubDescription2", SqlDbType.NVarChar, 30),
                new SqlParameter("@SubDescription3", SqlDbType.NVarChar, 30),
                new SqlParameter("@ItemType", SqlDbType.SmallInt),
                new SqlParameter("@Inactive", SqlDbType.Bit),
                new SqlParameter("@Price", SqlDbType.Money),
                new SqlParameter("@Cost", SqlDbType.Money),
                new SqlParameter("@DepartmentID", SqlDbType.Int),
                new SqlParameter("@CategoryID", SqlDbType.Int),
                new SqlParameter("@ExtendedDescription", SqlDbType.NVarChar, int.MaxValue),
                new SqlParameter("@UnitOfMeasure", SqlDbType.NVarChar, 4),
                new SqlParameter("@MessageID", SqlDbType.Int),
                new SqlParameter("@SubCategoryID", SqlDbType.Int),
                new SqlParameter("@SupplierID", SqlDbType.Int),
                new SqlParameter("@TaxID", SqlDbType.Int),
                new SqlParameter("@QuantityDiscountID", SqlDbType.Int),
                new SqlParameter("@PriceA", SqlDbType.Money),
                new SqlParameter("@PriceB", SqlDbType.Money),
                new SqlParameter("@PriceC", SqlDbType.Money),
                new SqlParameter("@PriceLowerBound", SqlDbType.Money),
                new SqlParameter("@PriceUpperBound", SqlDbType.Money),
                new SqlParameter("@MSRP", SqlDbType.Money),
                new SqlParameter("@BuydownPrice", SqlDbType.Money),
                new SqlParameter("@BuydownQuantity", SqlDbType.Float),
                new SqlParameter("@ReplacementCost", SqlDbType.Money),
                new SqlParameter("@ReorderPoint", SqlDbType.Float),
                new SqlParameter("@RestockLevel", SqlDbType.Float),
                new SqlParameter("@Weight", SqlDbType.Float),
                new SqlParameter("@TareWeight", SqlDbType.Float),
                new SqlParameter("@TareWeightPercent", SqlDbType.Float),
                new SqlParameter("@TagAlongItem", SqlDbType.Int),
                new SqlParameter("@TagAlongQuantity", SqlDbType.Float),
                new SqlParameter("@ParentItem", SqlDbType.Int),
                new SqlParameter("@ParentQuantity", SqlDbType.Float),
                new SqlParameter("@BarcodeFormat", SqlDbType.TinyInt),
                new SqlParameter("@SaleType", SqlDbType.SmallInt),
                new SqlParameter("@SalePrice", SqlDbType.Money),
                new SqlParameter("@SaleStartDate", SqlDbType.DateTime),
                new SqlParameter("@SaleEndDate", SqlDbType.DateTime),
                new SqlParameter("@SaleScheduleID", SqlDbType.Int),
                new SqlParameter("@BlockSalesType", SqlDbType.SmallInt),
                new SqlParameter("@BlockSalesBeforeDate", SqlDbType.DateTime),
                new SqlParameter("@BlockSalesAfterDate", SqlDbType.DateTime),
                new SqlParameter("@BlockSalesScheduleID", SqlDbType.Int),
                new SqlParameter("@BlockSalesReason", SqlDbType.NVarChar, 30),
                new SqlParameter("@CommissionMode", SqlDbType.SmallInt),
                new SqlParameter("@CommissionAmount", SqlDbType.Money),
                new SqlParameter("@CommissionMaximum", SqlDbType.Money),
                new SqlParameter("@CommissionPercentProfit", SqlDbType.Real),
                new SqlParameter("@CommissionPercentSale", SqlDbType.Real),
                new SqlParameter("@SerialNumberCount", SqlDbType.Int),
                new SqlParameter("@Taxable", SqlDbType.Bit),
                new SqlParameter("@PriceMustBeEntered", SqlDbType.Bit),
                new SqlParameter("@QuantityEntryNotAllowed", SqlDbType.Bit),
                new SqlParameter("@FoodStampable", SqlDbType.Bit),
                new SqlParameter("@ItemNotDiscountable", SqlDbType.Bit),
                new SqlParameter("@WebItem", SqlDbType.Bit),
                new SqlParameter("@DoNotOrder", SqlDbType.Bit),
                new SqlParameter("@Consignment", SqlDbType.Bit),
                new SqlParameter("@UsuallyShip", SqlDbType.NVarChar, 255),
                new SqlParameter("@Notes", SqlDbType.NVarChar, int.MaxValue),
                new SqlParameter("@PictureName", SqlDbType.NVarChar, 50)
            });
        }

        /// <summary>
        /// Sets the value of every parameter declared by the other SaveParams overload from dor.
        /// Nullable dates and Notes go through SetParamNullValue.
        /// </summary>
        private static void SaveParams(SmartCommand cmd, dorItem dor, int product)
        {
            cmd.SetParamValue("@ItemLookupCode", dor.ItemLookupCode);
            cmd.SetParamValue("@Description", dor.Description);
            cmd.SetParamValue("@BinLocation", dor.BinLocation);
            cmd.SetParamValue("@SubDescription1", dor.SubDescription1);
            cmd.SetParamValue("@SubDescription2", dor.SubDescription2);
            cmd.SetParamValue("@SubDescription3", dor.SubDescription3);
            cmd.SetParamEnumValue("@ItemType", dor.ItemType);
            // With a positive product the value is written to the Active column, so Inactive is
            // inverted. For example, Inactive = true stores Active = 0. This mirrors FillRecord.
            cmd.SetParamValue("@Inactive", (product > 0) ? !dor.Inactive : dor.Inactive);
            cmd.SetParamValue("@Price", dor.Price);
            cmd.SetParamValue("@Cost", dor.Cost);
            cmd.SetParamValue("@DepartmentID", dor.DepartmentID);
            cmd.SetParamValue("@CategoryID", dor.CategoryID);
            cmd.SetParamValue("@ExtendedDescription", dor.ExtendedDescription);
            cmd.SetParamValue("@UnitOfMeasure", dor.UnitOfMeasure);
            cmd.SetParamValue("@MessageID", dor.MessageID);
            cmd.SetParamValue("@SubCategoryID", dor.SubCategoryID);
            cmd.SetParamValue("@SupplierID", dor.SupplierID);
            cmd.SetParamValue("@TaxID", dor.TaxID);
            // The -1 marker set by RelationRecord redirects the value to QuantityDiscountItem, the
            // ID of the joined Type 0 discount. Any other value is written as it is.
            if (dor.QuantityDiscountID == -1)
                cmd.SetParamValue("@QuantityDiscountID", dor.QuantityDiscountItem);
            else
                cmd.SetParamValue("@QuantityDiscountID", dor.QuantityDiscountID);
            cmd.SetParamValue("@PriceA", dor.PriceA);
            cmd.SetParamValue("@PriceB", dor.PriceB);
            cmd.SetParamValue("@PriceC", dor.PriceC);
            cmd.SetParamValue("@PriceLowerBound", dor.PriceLowerBound);
            cmd.SetParamValue("@PriceUpperBound", dor.PriceUpperBound);
            cmd.SetParamValue("@MSRP", dor.MSRP);
            cmd.SetParamValue("@BuydownPrice", dor.BuydownPrice);
            cmd.SetParamValue("@BuydownQuantity", dor.BuydownQuantity);
            cmd.SetParamValue("@ReplacementCost", dor.ReplacementCost);
            cmd.SetParamValue("@ReorderPoint", dor.ReorderPoint);
            cmd.SetParamValue("@RestockLevel", dor.RestockLevel);
            cmd.SetParamValue("@Weight", dor.Weight);
            cmd.SetParamValue("@TareWeight", dor.TareWeight);
            cmd.SetParamValue("@TareWeightPercent", dor.TareWeightPercent);
            cmd.SetParamValue("@TagAlongItem", dor.TagAlongItem);
            cmd.SetParamValue("@TagAlongQuantity", dor.TagAlongQuantity);
            cmd.SetParamValue("@ParentItem", dor.ParentItem);
            cmd.SetParamValue("@ParentQuantity", dor.ParentQuantity);
            cmd.SetParamValue("@BarcodeFormat", dor.BarcodeFormat);
            cmd.SetParamEnumValue("@SaleType", dor.SaleType);
            cmd.SetParamValue("@SalePrice", dor.SalePrice);
            // For positive products, local dates are converted back to UTC, reversing the
            // ToLocalTime in FillRecord. Null dates pass through as null.
            if (product > 0)
            {
                cmd.SetParamNullValue("@SaleStartDate", dor.SaleStartDate.HasValue ? dor.SaleStartDate.Value.ToUniversalTime() : dor.SaleStartDate);
                cmd.SetParamNullValue("@SaleEndDate", dor.SaleEndDate.HasValue ? dor.SaleEndDate.Value.ToUniversalTime() : dor.SaleEndDate);
                cmd.SetParamNullValue("@BlockSalesBeforeDate", dor.BlockSalesBeforeDate.HasValue ? dor.BlockSalesBeforeDate.Value.ToUniversalTime() : dor.BlockSalesBeforeDate);
                cmd.SetParamNullValue("@BlockSalesAfterDate", dor.BlockSalesAfterDate.HasValue ? dor.BlockSalesAfterDate.Value.ToUniversalTime() : dor.BlockSalesAfterDate);
            }
            else
            {
                cmd.SetParamNullValue("@SaleStartDate", dor.SaleStartDate);
                cmd.SetParamNullValue("@SaleEndDate", dor.SaleEndDate);
                cmd.SetParamNullValue("@BlockSalesBeforeDate", dor.BlockSalesBeforeDate);
                cmd.SetParamNullValue("@BlockSalesAfterDate", dor.BlockSalesAfterDate);
            }
            cmd.SetParamValue("@SaleScheduleID", dor.SaleScheduleID);
            cmd.SetParamEnumValue("@BlockSalesType", dor.BlockSalesType);
            cmd.SetParamValue("@BlockSalesScheduleID", dor.BlockSalesScheduleID);
            cmd.SetParamValue("@BlockSalesReason", dor.BlockSalesReason);
            cmd.SetParamEnumValue("@CommissionMode", dor.CommissionMode);
            cmd.SetParamValue("@CommissionAmount", dor.CommissionAmount);
            cmd.SetParamValue("@CommissionMaximum", dor.CommissionMaximum);
            cmd.SetParamValue("@CommissionPercentProfit", dor.CommissionPercentProfit);
            cmd.SetParamValue("@CommissionPercentSale", dor.CommissionPercentSale);
            cmd.SetParamValue("@SerialNumberCount", dor.SerialNumberCount);
            cmd.SetParamValue("@Taxable", dor.Taxable);
            cmd.SetParamValue("@PriceMustBeEntered", dor.PriceMustBeEntered);
            cmd.SetParamValue("@QuantityEntryNotAllowed", dor.QuantityEntryNotAllowed);
            cmd.SetParamValue("@FoodStampable", dor.FoodStampable);
            cmd.SetParamValue("@ItemNotDiscountable", dor.ItemNotDiscountable);
            cmd.SetParamValue("@WebItem", dor.WebItem);
            cmd.SetParamValue("@DoNotOrder", dor.DoNotOrder);
            cmd.SetParamValue("@Consignment", dor.Consignment);
            cmd.SetParamValue("@UsuallyShip", dor.UsuallyShip);
            // Notes is the only text field written with the null-aware setter, matching
            // GetNullString on read.
            cmd.SetParamNullValue("@Notes", dor.Notes);
            cmd.SetParamValue("@PictureName", dor.PictureName);
        }
    }
}
