/*
 * Reads card-payment history rows from RRMPS_AccountHistory for receipt reprinting, either as a
 * page through TableSelectBuilder or as one row by ID. Both paths share Field_Select and one join
 * string, and fill records through Load. product above zero switches the Transaction join to its
 * ID column and tightens the filter. GetReceiptData GZip-compresses a row's receipt text and
 * writes it back through UpdateReceiptData. The instance builds each SqlCommand on its first use
 * and reuses it, so the join that product chooses on the first Get call is kept for later calls on
 * that instance.
 */
using MELDADEX.APP.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Text;


namespace MELDADEX.RMS.DB
{
    public class doReceiptReprint : doBase
    {
        public const string TABLE_NAME = "RRMPS_AccountHistory";
        public const int TABLE_ID = 1011130020;

        /// <summary>
        /// Get's command, created lazily and reused by later calls on the instance.
        /// </summary>
        private SqlCommand _command;

        /// <summary>
        /// GetReceiptData's select and UpdateReceiptData's update, each created lazily.
        /// </summary>
        private SqlCommand _receiptCommand, _updateCommand;
        
        /// <summary>
        /// The first CASE maps TranMode 0–9 to a label aliased TransactionType, and the second maps
        /// TransactionType 0–36 to a label aliased TransactionMode. TranCode carries the raw
        /// TransactionType and TranType the raw TranMode. Codes outside a list give ''. Amount is
        /// negated for TransactionType 1, 2, 3, 18, 20 and 33, so a Return of 25.00 comes back as
        /// -25.00. SignExist is 'Yes' whenever SignatureData is not null. The name columns come
        /// from the Customer alias that matches RMSTranType 0, 1, 2 or 5, and any other value gives
        /// null.
        /// </summary>
        private const string Field_Select =
                        " A.ID,     A.TransactionNumber , A.TransactionType As TranCode "
                      + ",   Case A.TranMode " +
                        " When 0 Then 'Credit' " +
                        " When 1 Then 'Debit' " +
                        " When 2 Then 'EBT' " +
                        " When 3 Then 'PrePaid' " +
                        " When 4 Then 'Loyalty' " +
                        " When 5 Then 'CheckAuth' " +
                        " When 6 Then 'ECheck' " +
                        " When 7 Then 'Unknown' " +
                        " When 8 Then 'CardLookup' " +
                        " When 9 Then 'StoreAccount' Else ''" +
                        "End " +
                        "As TransactionType,   Case A.TransactionType " +
                        " When 0 Then 'Sale' " +
                        " When 1 Then 'Return' " +
                        " When 2 Then 'VoidSale' " +
                        " When 3 Then 'VoidSaleByRecordNo' " +
                        " When 4 Then 'VoidReturn' " +
                        " When 5 Then 'VoidReturnByRecordNo' " +
                        " When 6 Then 'AuthOnly' " +
                        " WHen 7 Then 'PreAuth' " +
                        " When 8 Then 'VoiceAuth' " +
                        " When 9 Then 'PreAuthCapture' " +
                        " When 10 Then 'Adjust' " +
                        " When 11 Then 'AdjustByRecordNo' " +
                        " When 12 Then 'Balance' " +
                        " When 13 Then 'Voucher' " +
                        " When 14 Then 'VoucherReturn' " +
                        " When 15 Then 'FSASale' " +
                        " When 16 Then 'ReverseFSASale' " +
                        " When 17 Then 'Issue' " +
                        " When 18 Then 'VoidIssue' " +
                        " When 19 Then 'Reload' " +
                        " When 20 Then 'VoidReload' " +
                        " When 21 Then 'NonNSFSale' " +
                        " When 22 Then 'CashOut' " +
                        " When 23 Then 'Add' " +
                        " When 24 Then 'Substract' " +
                        " When 25 Then 'VoidAdd' " +
                        " When 26 Then 'VoidSubstract' " +
                        " When 27 Then 'BatchSummary' " +
                        " When 28 Then 'ItemDetail' " +
                        " When 29 Then 'BatchClear' " +
                        " When 30 Then 'BatchClose' " +
                        " When 31 Then 'Unknown' " +
                        " When 32 Then 'SaleByRecordNo' " +
                        " When 33 Then 'ReturnByRecordNo' " +
                        " When 34 Then 'PreAuthByRecordNo' " +
                        " When 35 Then 'PreAuthCaptureByRecordNo' " +
                        " When 36 Then 'AccountPayment' " +
                        " Else ''  " +
                        "End As TransactionMode,  A.TranMode As TranType"
                        + ", A.ReceiptText "
                        + ", A.SignatureData,"

                          + "  Case When A.TransactionType = 1 Or A.TransactionType =2 Or A.TransactionType =3 "
                           + " Or A.TransactionType =18 Or A.TransactionType =20 Or A.TransactionType =33 "
                            + "Then -1 *A.Amount Else A.Amount End As Amount "
                        + ", A.TipAmount"
                        + ", A.CashBackAmount," +
                        "  A.DeviceType"
                        + ", A.TokenID"
                        + ", A.LastUpdated "
                        + ", Case When A.SignatureData Is Null Then 'No' Else 'Yes' End As SignExist"
                        + ",Receiptcompressed "
                        + "  ,Case A.RMSTranType When 0 Then Cust.FirstName "
                        + "    When 1 Then CO.FirstName "
                        + "      When 2 Then CL.FirstName "
                        + "   When 5 Then CP.FirstName End "
                        + " As FirstName, Case A.RMSTranType When 0 Then Cust.LastName "
                        + "     When 1 Then CO.LastName "
                        + "       When 2 Then CL.LastName "
                        + "   When 5 Then CP.LastName End "
                        + " As LastName"

                        + ",  Case A.RMSTranType When 0 Then (Cust.FirstName  + ' ' + Cust.LastName) "
                        + "  When 1 Then (CO.FirstName  + ' ' + CO.LastName) "
                        + "     When 2 Then (CL.FirstName  + ' ' + CL.LastName) "
                        + " When 5 Then (CP.FirstName  + ' ' + CP.LastName) End "
                        + " As Customer"
                        + ",ReceiptCopyType"
                        ;

        /// <summary>
        /// Each join also tests RMSTranType, so at most one source and its Customer alias match a
        /// row. Order is joined twice, as O for type 1 and L for type 2. Transaction is matched on
        /// TransactionNumber.
        /// </summary>
        private const string Field_From =
                         " Left Join [Transaction] T On A.TransactionNumber = T.TransactionNumber And A.RMSTranType=0 "
                        + " Left Join [Order] O On A.TransactionNumber = O.ID And A.RMSTranType=1 "
                        + " Left Join [Order] L On A.TransactionNumber = L.ID And A.RMSTranType=2 "
                        + " Left Join Payment P On A.TransactionNumber = P.ID And A.RMSTranType=5 "
                        + " Left Join Customer Cust On Cust.ID =T.CustomerID  And A.RMSTranType =0 "
                        + "  Left Join Customer CO On CO.ID =O.CustomerID  And A.RMSTranType =1 "
                        + " Left Join Customer CL On CL.ID =L.CustomerID  And A.RMSTranType =2 "
                        + " Left Join Customer CP On CP.ID =P.CustomerID And A.RMSTranType =5"
                        ;
        /// <summary>
        /// These are the same joins, except that Transaction is matched on its ID column. They are
        /// used when product is positive, together with Key_TranID.
        /// </summary>
        private const string Field_From_TranID =              
                        " Left Join [Transaction] T On A.TransactionNumber = T.ID And A.RMSTranType=0 "
                        + " Left Join [Order] O On A.TransactionNumber = O.ID And A.RMSTranType=1 "
                        + " Left Join [Order] L On A.TransactionNumber = L.ID And A.RMSTranType=2 "
                        + " Left Join Payment P On A.TransactionNumber = P.ID And A.RMSTranType =5 "
                        + " Left Join Customer Cust On Cust.ID =T.CustomerID  And A.RMSTranType =0 "
                        + "  Left Join Customer CO On CO.ID =O.CustomerID  And A.RMSTranType =1 "
                        + " Left Join Customer CL On CL.ID =L.CustomerID  And A.RMSTranType =2 "
                        + " Left Join Customer CP On CP.ID =P.CustomerID And A.RMSTranType =5"
                        ;


        /// <summary>
        /// Each alias:column pair mirrors the join column in the matching From string.
        /// Key_Transaction goes with Field_From and Key_TranID with Field_From_TranID, so change
        /// them together.
        /// </summary>
        private const string Key_Transaction = "T:TransactionNumber;O:ID;L:ID";
        private const string Key_TranID = "T:ID;O:ID;L:ID";
        /// <summary>
        /// Returns one page of records, newest TransactionNumber first, or null when BuildPaging
        /// fails. product selects the join, key and filter pair.
        /// </summary>
        public static dolRecord<dorReceiptReprintBase> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param, int product)
        {
            List<dorReceiptReprintBase> List = new List<dorReceiptReprintBase>();

            
            rrSelectQuery Select;

            if (product > 0)       
            {
                 // With product above zero, a row is dropped if it is a Balance (type 12) or a
                 // CardLookup (mode 8). A Balance row paid by Credit (mode 0) is therefore
                 // excluded here.
                 Select = new rrSelectQuery(Field_Select, Field_From_TranID, Key_TranID);

                 Select.Filter = " A.TransactionNumber > 0 " +                                    
                                    "And (A.TransactionType <> 12)" +
                                    " AND (A.TranMode <> 8)  "; 
                 Select.Order = " A.TransactionNumber Desc ";
            }
            else
            {
                Select = new rrSelectQuery(Field_Select, Field_From, Key_Transaction);
                
                // Here a row is dropped only when it is both a Balance and a CardLookup, so the
                // same Balance row paid by Credit is kept.
                Select.Filter = " A.TransactionNumber > 0 " +
                                    "And (A.TransactionType <> 12 " +
                                    "Or A.TranMode <> 8)  ";
                Select.Order = " A.TransactionNumber Desc ";
            }

            // The third argument is true when ID is zero or negative.
            TableSelectBuilder Builder = new TableSelectBuilder(scope, query, ID <= 0);            

            int TotalPages, TotalRecords;
            // Callers must handle a null result, since no empty list is returned on this path.
            if (!Builder.BuildPaging(Select, ID, param, out TotalPages, out TotalRecords)) { return null; }

            dorReceiptReprintBase record;
            // Every row read is mapped by Load into a fresh record, so column aliases in
            // Field_Select must match the names Load asks for.
            using (SmartDataReader r = new SmartDataReader(scope.ExecuteReader(Builder.Command), TABLE_NAME))
            {
                while (r.Read())
                {
                    record = new dorReceiptReprintBase();

                    Load(r, record);
                    

                    List.Add(record);
                }
            }

            // TotalPages is recomputed from the rows actually read, but only when BuildPaging
            // reported at least one page.
            if (TotalPages > 0) { TotalPages = Builder.CountPages(Select, List.Count); }

            return new dolRecord<dorReceiptReprintBase>(List.ToArray(), TotalPages, TotalRecords);
        }

        /// <summary>
        /// Returns the row whose ID matches, or null when there is none.
        /// </summary>
        public dorReceiptReprint Get(SqlDatabaseScope scope, int ID, int product)
        {
            if (_command == null)
            {
                // product is consulted only while the cached command is still null, so a later
                // call with a different product reuses the first join.
                string Sql = " Select " + Field_Select + " From " + TABLE_NAME + " A " + (product > 0 ? Field_From_TranID : Field_From) + " Where A.ID = @ID ";

                _command = scope.Database.GetSqlStringCommand(Sql);
                _command.Parameters.AddRange(new[] {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }

            // Only the parameter value changes between calls, because the command and its @ID
            // parameter are built once.
            new SmartCommand(_command).SetParamValue("@ID", ID);

            dorReceiptReprint ReceiptReprint = null;

            using (var r = new SmartDataReader(scope.ExecuteReader(_command), TABLE_NAME))
            {
                if (r.Read())
                {
                    ReceiptReprint = new dorReceiptReprint();
                    ReceiptReprint.ID = r.GetInt32("ID");
                  
                    Load(r, ReceiptReprint);
                }
            }
            return ReceiptReprint;
        }

        /// <summary>
        /// Copies every selected column into the record by alias. Because the SQL aliases are
        /// crossed, TranCode gets the raw TransactionType and TransactionType gets the TranMode
        /// label. ReceiptCopyType is trimmed of padding.
        /// </summary>
        private static void Load(SmartDataReader reader, dorReceiptReprintBase record)
        {
            record.ID = reader.GetInt32("ID");
            record.TransactionNumber = reader.GetInt32("TransactionNumber");
            record.LastUpdated = reader.GetDateTime("LastUpdated");
            record.FirstName = reader.GetString("FirstName");
            record.LastName = reader.GetString("LastName");
            record.Customer = reader.GetString("Customer");
            record.TranCode = reader.GetInt16("TranCode");
            record.TranType = reader.GetInt16("TranType");
            record.TransactionType = reader.GetString("TransactionType");
            record.TransactionMode = reader.GetString("TransactionMode");
            record.ReceiptText = reader.GetString("ReceiptText");
            record.Receiptcompressed = reader.GetBytes("Receiptcompressed");
            record.SignatureData = reader.GetBytes("SignatureData");
            record.TokenID = reader.GetInt32("TokenID");
            record.DeviceType = reader.GetInt16("DeviceType");
            record.SignExist = reader.GetString("SignExist");
            record.Amount = reader.GetDecimal("Amount");
            record.TipAmount = reader.GetDecimal("TipAmount");
            record.CashBack = reader.GetDecimal("CashBackAmount");
            record.ReceiptCopyType = reader.GetString("ReceiptCopyType").Trim();
        }

        #region Reprint compressed

        /// <summary>
        /// Reads the receipt text of row ID, ASCII-encodes it, compresses it with Compress, and
        /// stores the bytes through UpdateReceiptData. It returns a record with only ID set, or
        /// null when no row matches, in which case nothing is written.
        /// </summary>
        public dorReceiptReprint GetReceiptData(SqlDatabaseScope scope, int ID, int product)
        {
            if (_receiptCommand == null)
            {
                string Sql = " Select A.ID, A.ReceiptText From " + TABLE_NAME + " A  Where A.ID = @ID ";

                _receiptCommand = scope.Database.GetSqlStringCommand(Sql);
                _receiptCommand.Parameters.AddRange(new[] {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
            }

            new SmartCommand(_receiptCommand).SetParamValue("@ID", ID);

            dorReceiptReprint ReceiptReprint = null;
            Byte[] compressed = null;

            using (var r = new SmartDataReader(scope.ExecuteReader(_receiptCommand), TABLE_NAME))
            {
                if (r.Read())
                {
                    ReceiptReprint = new dorReceiptReprint();
                    ReceiptReprint.ID = r.GetInt32("ID");
                    // Encoding.ASCII turns any character outside ASCII into a '?' byte before
                    // compression.
                    compressed = Compress(Encoding.ASCII.GetBytes(r.GetString("ReceiptText")));
                }
            }

            // The update runs once the reader is closed, as the scope has one connection.
            if (ReceiptReprint != null)
                this.UpdateReceiptData(scope, ReceiptReprint.ID, product, compressed);


            return ReceiptReprint;
        }

        /// <summary>
        /// Stores the byte array with a Compressed flag of 1 in the row ID. The method always
        /// returns null.
        /// </summary>
        public dorReceiptReprint UpdateReceiptData(SqlDatabaseScope scope, int ID, int product, Byte[] Compress)
        {
            // Built on first use and reused; the three parameters are added once here and only get
            // values below.
            if (_updateCommand == null)
            {
                string Sql = " Update " + TABLE_NAME + " Set ReceiptCompressed =@ReceiptCompressed, Compressed=@Compressed Where ID = @ID ";

                _updateCommand = scope.Database.GetSqlStringCommand(Sql);
                _updateCommand.Parameters.AddRange(new[] {
                    new SqlParameter("@ID", SqlDbType.Int)
                });
                // The compressed bytes go as an Image parameter, and Compressed as a bit that is
                // always set to 1.
                _updateCommand.Parameters.AddRange(new[] { new SqlParameter("@ReceiptCompressed", SqlDbType.Image) });
                _updateCommand.Parameters.AddRange(new[] { new SqlParameter("@Compressed", SqlDbType.Bit) });
            }

            SmartCommand command = new SmartCommand(_updateCommand);
            command.SetParamValue("@ID", ID);
            command.SetParamNullValue("@ReceiptCompressed", Compress);
            command.SetParamValue("@Compressed", 1);
            // The update runs on the cached command itself; SmartCommand only sets its parameter
            // values.
            scope.ExecuteNonQuery(_updateCommand);


            return null;
        }


        /// <summary>
        /// Decodes value as ASCII bytes, wraps them in a GZip decompression stream, and performs
        /// one Read into a buffer as long as the input. It then decodes that buffer as ASCII, so
        /// the result always has the input's length in bytes.
        /// </summary>
        public static string UnZip(string value)
        {
            //Create an ASCII encoding.
            ASCIIEncoding encoding = new ASCIIEncoding();

            byte[] bytes = encoding.GetBytes(value);

            GZipStream strm = new GZipStream(new MemoryStream(encoding.GetBytes(value)), CompressionMode.Decompress);

            strm.Read(bytes, 0, bytes.Length);
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Expects Base64 whose first four bytes hold an Int32 length, read with BitConverter,
        /// followed by GZip data. It decompresses exactly that many bytes and decodes them as
        /// UTF-8.
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            string uncompressedString = default(string);
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (var memoryStream = new MemoryStream())
            {
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                // Copies only the GZip data after the four-byte length header.
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                // For a header of 10 the buffer holds 10 bytes, so the result decodes exactly 10
                // bytes.
                var buffer = new byte[dataLength];

                // Write left the position at the end, so without this rewind the GZip stream would
                // read nothing.
                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // With throwOnEndOfStream false, a stream shorter than the header says ends
                    // early without an error, and the unfilled tail of the buffer stays zero
                    // bytes.
                    gZipStream.ReadAtLeast(buffer, buffer.Length, false);
                }

                uncompressedString = Encoding.UTF8.GetString(buffer);
            }
            return uncompressedString;
        }

        /// <summary>
        /// Returns the GZip form of data; nothing is prefixed to the output.
        /// </summary>
        private static byte[] Compress(byte[] data)
        {
            using (MemoryStream strm = new MemoryStream(data))
            {
                // Reads in 5120-byte chunks until Read returns zero, compresses them with GZip, then
                // returns all compressed bytes as one array.
                byte[] buffer = new byte[5120];

                using (MemoryStream mStream = new MemoryStream())
                {
                    // leaveOpen is true so that mStream is still usable for ToArray after zip is
                    // disposed.
                    GZipStream zip = new GZipStream(mStream, CompressionMode.Compress, true);
                    Int32 n = 0;
                    do
                    {
                        n = strm.Read(buffer, 0, 5120);
                        if (n <= 0) break;
                        zip.Write(buffer, 0, n);
                    } while (n > 0);
                    // Closing the GZip stream writes its last block and trailer.
                    zip.Dispose();

                    return mStream.ToArray(); 
                }
            }    
        }
        #endregion
    }
}
