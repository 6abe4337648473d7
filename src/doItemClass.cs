/*
 * Data access for the ItemClass table: paged listing into lightweight base records, lookup of one
 * full record by ID, and insertion of a record. Row reading is split in two: PopulateBase fills
 * the fields shared by list and detail records, and Populate adds the wider columns, but only when
 * the result set contains them. Get and Insert keep their SqlCommand on the instance and reuse it
 * across calls, rewriting its parameter values each time, so calls on one instance must not
 * overlap. Insert picks one of two statement shapes from its product argument and rebuilds its
 * cached command whenever that argument changes.
 */
using System.Data.SqlClient;
using MELDADEX.APP.DB;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.DB
{
    public class doItemClass : doBase
    {
        public const string TABLE_NAME = "ItemClass";
        public const int TABLE_ID = 951001022;

        public override bool Cacheable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null when the builder cannot build paging; otherwise returns base records only,
        /// plus the page and row counts.
        /// </summary>
        public static dolRecord<dorItemClassBase> Select(SqlDatabaseScope scope, rrTableQuery query, int ID,
            string param)
        {
            rrSelectQuery selectQuery = new rrSelectQuery("A.*");
            // The last argument is true for zero or negative IDs, for example 0 gives true and 42
            // gives false.
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, (ID <= 0));
            System.Collections.Generic.List<dorItemClassBase> list = new System.Collections.Generic.List<dorItemClassBase>();
            int pageCount;
            int rowCount;
            // On failure the method returns null rather than an empty list, so callers must check
            // for null.
            if (!builder.BuildPaging(selectQuery, ID, param, out pageCount, out rowCount))
                return null;
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(builder.Command), TABLE_NAME))
            {
                while (reader.Read())
                {
                    dorItemClassBase dor = new dorItemClassBase();
                    // Only PopulateBase runs here, so list items carry the base columns even
                    // though the query selects A.*.
                    PopulateBase(reader, dor);
                    list.Add(dor);
                }
            }
            // A page count of zero passes through unchanged; a positive one is recomputed from the
            // number of rows actually read.
            if (pageCount > 0)
                pageCount = builder.CountPages(selectQuery, list.Count);
            return new dolRecord<dorItemClassBase>(list.ToArray(), pageCount, rowCount);
        }

        private SqlCommand _cmdGet;

        public dorItemClass Get(SqlDatabaseScope scope, int ID)
        {
            dorItemClass dor;
            SqlCommand cmd = _cmdGet;
            if (cmd == null)
            {
                cmd = scope.Database.GetSqlStringCommand("SELECT A.* FROM ItemClass AS A WHERE (A.ID = @ID) ");
                _cmdGet = cmd;
                cmd.Parameters.AddRange(new SqlParameter[]
                {
                    new SqlParameter("@ID", System.Data.SqlDbType.Int)
                });
            }
            // The SmartCommand wraps the cached SqlCommand, so setting @ID here changes the value
            // the next ExecuteReader sends.
            new SmartCommand(cmd)
                .SetParamValue("@ID", ID);

            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd), TABLE_NAME))
            {
                // Only the first row is read; when no row matches the ID, Get returns null.
                if (reader.Read())
                {
                    dor = new dorItemClass();
                    Populate(reader, dor);
                    return dor;
                }
                return null;
            }
        }

        /// <summary>
        /// The SubDescription1 column alone decides whether every detail column is read, so a
        /// result set must carry all of them or none.
        /// </summary>
        private static void Populate(SmartDataReader reader, dorItemClass dor)
        {
            PopulateBase(reader, dor);
            if (reader.TestColumn("SubDescription1"))
            {
                dor.SubDescription1 = reader.GetString("SubDescription1");
                dor.SubDescription2 = reader.GetString("SubDescription2");
                dor.SubDescription3 = reader.GetString("SubDescription3");
                dor.Price = reader.GetDecimal("Price");
                dor.Cost = reader.GetDecimal("Cost");
                dor.DepartmentID = reader.GetInt32("DepartmentID");
                dor.CategoryID = reader.GetInt32("CategoryID");
                dor.SupplierID = reader.GetInt32("SupplierID");
                dor.TaxID = reader.GetInt32("TaxID");
                dor.BarcodeFormat = reader.GetByte("BarcodeFormat");
                // Notes is read with GetNullString, the reading counterpart of the
                // SetParamNullValue call used when it is written.
                dor.Notes = reader.GetNullString("Notes");
            }
        }

        /// <summary>
        /// Fills the columns common to list and detail records; ID, HQID and DBTimeStamp are
        /// expected in every result set that reaches it.
        /// </summary>
        private static void PopulateBase(SmartDataReader reader, dorItemClassBase dor)
        {
            dor.ID = reader.GetInt32("ID");
            dor.HQID = reader.GetInt32("HQID");
            dor.TimeStamp = reader.GetTimeStamp("DBTimeStamp");
            dor.ItemLookupCode = reader.GetString("ItemLookupCode");
            dor.Description = reader.GetString("Description");
            dor.Dimensions = reader.GetByte("Dimensions");
            dor.Title1 = reader.GetString("Title1");
            dor.Title2 = reader.GetString("Title2");
            dor.Title3 = reader.GetString("Title3");
            // ClassType and UseComponentPrice are read only when ClassType is present; otherwise
            // they keep their defaults.
            if (reader.TestColumn("ClassType"))
            {
                dor.ClassType = reader.GetEnum<ItemClassType>("ClassType", default(ItemClassType));
                dor.UseComponentPrice = reader.GetBoolean("UseComponentPrice");
            }
        }

        /// <summary>
        /// Cached insert command; _insertProduct records which product value it was built for, and
        /// stays null until the first Insert.
        /// </summary>
        private SqlCommand _cmdInsert;
        private int? _insertProduct;

        public void Insert(SqlDatabaseScope scope, dorItemClass dor, int product)
        {
            SmartCommand cmd;
            // Trace: first call with product 1 skips this reset, builds the wide command and
            // stores 1; a later call with product 2 clears the cache and builds the narrow one; a
            // repeat with the same product reuses the cached command.
            if (_insertProduct != null && _insertProduct.Value != product)
            {
                _insertProduct = product;
                _cmdInsert = null;
            }
            if (_cmdInsert == null)
            {
                // Product 1 inserts 20 columns including the detail fields; any other value
                // inserts the 9 base columns. HQID is always written as literal 0.
                if (product == 1)
                {
                    // The batch also selects ID and DBTimeStamp for the new row through
                    // SCOPE_IDENTITY, which the reader below consumes.
                    _cmdInsert = scope.Database.GetSqlStringCommand("INSERT INTO ItemClass ( HQID, ItemLookupCode, Description, ClassType, Dimensions, Title1, Title2, Title3, UseComponentPrice, SubDescription1, SubDescription2, SubDescription3, Price, Cost, DepartmentID, CategoryID, SupplierID, TaxID, BarcodeFormat, Notes ) VALUES (0, @ItemLookupCode, @Description, @ClassType, @Dimensions, @Title1, @Title2, @Title3, @UseComponentPrice, @SubDescription1, @SubDescription2, @SubDescription3, @Price, @Cost, @DepartmentID, @CategoryID, @SupplierID, @TaxID, @BarcodeFormat, @Notes ); SELECT ID, DBTimeStamp FROM ItemClass WHERE (ID = SCOPE_IDENTITY())");
                    Parameters(_cmdInsert);
                    // Parameters are declared in two groups so the narrow statement receives only
                    // the base group.
                    SuperParameters(_cmdInsert);
                }
                else
                {
                    _cmdInsert = scope.Database.GetSqlStringCommand("INSERT INTO ItemClass ( HQID, ItemLookupCode, Description, ClassType, Dimensions, Title1, Title2, Title3, UseComponentPrice ) VALUES (0, @ItemLookupCode, @Description, @ClassType, @Dimensions, @Title1, @Title2, @Title3, @UseComponentPrice ); SELECT ID, DBTimeStamp FROM ItemClass WHERE (ID = SCOPE_IDENTITY())");
                    Parameters(_cmdInsert);
                }
                _insertProduct = product;
            }
            // Values are set on every call; detail values are set only for product 1, matching the
            // parameters the cached command was built with.
            cmd = new SmartCommand(_cmdInsert);
            Parameters(cmd, dor);
            if (product == 1)
                SuperParameters(cmd, dor);
            // Runs _cmdInsert, the command just wrapped by cmd, so the values set through cmd are
            // the ones sent.
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(_cmdInsert), TABLE_NAME))
            {
                reader.TestConcurrency(true);
                dor.ID = reader.GetInt32("ID");
                dor.TimeStamp = reader.GetTimeStamp("DBTimeStamp");
            }
            // AcceptChanges runs only after the new ID and timestamp are on the record; if the
            // insert throws, it is not reached.
            dor.AcceptChanges();
        }

        /// <summary>
        /// Declares the base parameters with their SQL types and sizes; the names must match those
        /// set in the overload that takes a dorItemClass.
        /// </summary>
        private static void Parameters(SqlCommand cmd)
        {
            cmd.Parameters.AddRange(new SqlParameter[]
            {
                new SqlParameter("@ItemLookupCode", System.Data.SqlDbType.NVarChar, 25),
                new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 30),
                new SqlParameter("@ClassType", System.Data.SqlDbType.SmallInt),
                new SqlParameter("@Dimensions", System.Data.SqlDbType.SmallInt),
                new SqlParameter("@Title1", System.Data.SqlDbType.NVarChar, 20),
                new SqlParameter("@Title2", System.Data.SqlDbType.NVarChar, 20),
                new SqlParameter("@Title3", System.Data.SqlDbType.NVarChar, 20),
                new SqlParameter("@UseComponentPrice", System.Data.SqlDbType.Bit)
            });
        }

        /// <summary>
        /// Declares the detail parameters; it may be added only to the product 1 statement, whose
        /// text names them.
        /// </summary>
        private static void SuperParameters(SqlCommand cmd)
        {
            cmd.Parameters.AddRange(new SqlParameter[]
            {
                new SqlParameter("@SubDescription1", System.Data.SqlDbType.NVarChar, 30),
                new SqlParameter("@SubDescription2", System.Data.SqlDbType.NVarChar, 30),
                new SqlParameter("@SubDescription3", System.Data.SqlDbType.NVarChar, 30),
                new SqlParameter("@Price", System.Data.SqlDbType.Money),
                new SqlParameter("@Cost", System.Data.SqlDbType.Money),
                new SqlParameter("@DepartmentID", System.Data.SqlDbType.Int),
                new SqlParameter("@CategoryID", System.Data.SqlDbType.Int),
                new SqlParameter("@SupplierID", System.Data.SqlDbType.Int),
                new SqlParameter("@TaxID", System.Data.SqlDbType.Int),
                new SqlParameter("@BarcodeFormat", System.Data.SqlDbType.TinyInt),
                new SqlParameter("@Notes", System.Data.SqlDbType.NVarChar, int.MaxValue)
            });
        }

        /// <summary>
        /// Fills the base parameter values; ClassType goes through SetParamEnumValue rather than
        /// SetParamValue.
        /// </summary>
        private static void Parameters(SmartCommand cmd, dorItemClass dor)
        {
            cmd.SetParamValue("@ItemLookupCode", dor.ItemLookupCode);
            cmd.SetParamValue("@Description", dor.Description);
            cmd.SetParamEnumValue("@ClassType", dor.ClassType);
            cmd.SetParamValue("@Dimensions", dor.Dimensions);
            cmd.SetParamValue("@Title1", dor.Title1);
            cmd.SetParamValue("@Title2", dor.Title2);
            cmd.SetParamValue("@Title3", dor.Title3);
            cmd.SetParamValue("@UseComponentPrice", dor.UseComponentPrice);
        }

        /// <summary>
        /// Must run only against a command built with SuperParameters(SqlCommand), that is only
        /// when product is 1.
        /// </summary>
        private static void SuperParameters(SmartCommand cmd, dorItemClass dor)
        {
            cmd.SetParamValue("@SubDescription1", dor.SubDescription1);
            cmd.SetParamValue("@SubDescription2", dor.SubDescription2);
            cmd.SetParamValue("@SubDescription3", dor.SubDescription3);
            cmd.SetParamValue("@Price", dor.Price);
            cmd.SetParamValue("@Cost", dor.Cost);
            cmd.SetParamValue("@DepartmentID", dor.DepartmentID);
            cmd.SetParamValue("@CategoryID", dor.CategoryID);
            cmd.SetParamValue("@SupplierID", dor.SupplierID);
            cmd.SetParamValue("@TaxID", dor.TaxID);
            cmd.SetParamValue("@BarcodeFormat", dor.BarcodeFormat);
            cmd.SetParamNullValue("@Notes", dor.Notes);
        }
    }
}
