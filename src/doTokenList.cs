/*
 * Reads stored card tokens from PSAUTHTRANSACTION and maintains the customer token table
 * PSCUSTOMERTOKEN. Select pages through one row per customer account and card reference, and Get
 * fetches a single transaction row by RECID. Both alias their columns the same way, so GetData can
 * fill either record type, and PROFILE_NAME turns the processor number into a name in SQL. Each
 * static method builds a fresh command: two insert or update a PSCUSTOMERTOKEN row from a
 * Hashtable and return its ID, and the rest change token types or the default token, or delete
 * rows. Only Get keeps state, caching its command in the cmd field.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;


namespace MELDADEX.RMS.DB
{

    /// <summary>
    /// Data access for customer payment card tokens
    /// </summary>
    public class doTokenList : doBase
    {
        private SqlCommand cmd;

        /// <summary>
        /// The processor's name for A.PROCESSORTYPE, as Select and Get show it.
        /// </summary>
        private const string PROFILE_NAME =
                "case A.PROCESSORTYPE " +
                "When 0 Then 'None' " +
                "When 1 Then 'Shift4' " +
                "When 2 Then 'VeriFone' " +
                "When 3 Then 'PCEFT POS' " +
                "When 4 Then 'Vantiv' " +
                "When 5 Then 'Tyro' " +
                "When 6 Then 'Banctek' " +
                "When 7 Then 'Synergy' " +
                "When 8 Then 'AusSecurePay'  " +
                "When 9 Then 'Mexico' " +
                "When 10 Then 'WorldPay' " +
                "When 11 Then 'Cayan' " +
                "When 12 Then 'Transaction Services' " +
                "When 13 Then 'Heartland' " +
                "When 14 Then 'Optomany' " +
                "When 15 Then 'PayGuardian' " +
                "when 22 then 'Elavon' " + 
                "else '' " +
                "end";

        #region IDAO Members

        /// <summary>
        /// Returns one page of token rows together with the page and record counts. When paging is
        /// in use, the page count is recomputed from the rows actually read.
        /// </summary>
        public static dolRecord<dorTokenListBase> Select(SqlDatabaseScope scope, rrTableQuery query, int ID, string param)
        {
            int totalRecords = 0;
            // Source rows are skipped when CUSTACCOUNT or SECURECARDDATA is empty or DELETETOKEN
            // is set. Each column in the grouped subquery is a separate MAX; a group shows the row
            // of its highest AUTHTRANSID, with its latest AUTHTRANSDATE.
            // Processor types not in the CASE list show as an empty name. CARDNO is twelve X
            // characters followed by the stored card reference; a reference of 1234 shows as
            // XXXXXXXXXXXX1234.
            int totalPages;
            // Building the query to retrieve data
            rrSelectQuery sql = new rrSelectQuery("T.ID, T.TRANDATE, " + PROFILE_NAME +
                " as PROFILEID, A.RECID, T.ACCOUNTNO, +'XXXXXXXXXXXX' + T.CARDNO As CARDNO,CARDTYPE, A.STORE, A.TERMINAL, " +
                "A.SECURECARDDATA, T.CTYPEID, T.TOKENTYPE, A.SECUREDATAEXPIRY, Customer.FirstName, Customer.LastName " +
                "FROM (SELECT MAX(AUTHTRANSID) AS ID, MAX(AUTHTRANSDATE) AS TRANDATE, MAX(CUSTACCOUNT) AS ACCOUNTNO, " +
                "MAX(CARDREFERENCE) AS CARDNO, MAX(CARDTYPEID) AS CTYPEID, MAX(SECURECARDTYPE) AS TOKENTYPE," +
                " MAX(SECUREDATAEXPIRY) AS SECUREDATAEXPIRY FROM PSAUTHTRANSACTION " +
                "WHERE (CUSTACCOUNT <> '') AND (SECURECARDDATA <> '' AND DELETETOKEN = 0) " +
                "GROUP BY CUSTACCOUNT, CARDREFERENCE) AS T",
                " INNER JOIN PSAUTHTRANSACTION AS A ON A.AUTHTRANSID = T.ID " +
                "AND A.CUSTACCOUNT = T.ACCOUNTNO INNER JOIN Customer ON T.ACCOUNTNO = Customer.AccountNumber","T;A;Customer");


            // The third argument is true when ID is zero or negative. ID and param go on to
            // BuildPaging, and a false result from it makes Select return null.
            TableSelectBuilder builder = new TableSelectBuilder(scope, query, ID <= 0);
            if (!builder.BuildPaging(sql, ID, param, out totalPages, out totalRecords))
                return null;
            builder.BuildSelect(sql, false);

            List<dorTokenListBase> items = new List<dorTokenListBase>();
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(builder.Command), TABLE_NAME))
                while (reader.Read())
                {
                    dorTokenListBase item = new dorTokenListBase();
                    GetData(reader, item);
                    items.Add(item);
                }

            // A positive page count from BuildPaging is recomputed by CountPages from the number
            // of rows this page returned.
            if (totalPages > 0)
                // count all pages
                totalPages = builder.CountPages(sql, items.Count);

            return new dolRecord<dorTokenListBase>(items.ToArray(), totalPages, totalRecords);
        }

        /// <summary>
        /// Looks the row up by RECID rather than AUTHTRANSID, and uses a LEFT JOIN, so a
        /// transaction whose account has no Customer row is still returned, whereas Select's inner
        /// join drops it. Returns null when no row matches.
        /// </summary>
        public dorTokenList Get(SqlDatabaseScope scope, int ID)
        {
            if (cmd == null)
            {
                cmd = scope.Database.GetSqlStringCommand(
                    "select A.AUTHTRANSID AS ID,A.RECID,A.AUTHTRANSDATE AS TRANDATE,A.CUSTACCOUNT AS ACCOUNTNO,'XXXXXXXXXXXX' + A.CARDREFERENCE AS CARDNO,A.CARDTYPE,A.STORE,A.TERMINAL, A.SECURECARDDATA,A.CARDTYPEID AS CTYPEID,A.SECURECARDTYPE AS TOKENTYPE,A.SECUREDATAEXPIRY, "
                    + PROFILE_NAME + " AS PROFILEID, Customer.FirstName, Customer.LastName FROM PSAUTHTRANSACTION A LEFT JOIN Customer ON A.CUSTACCOUNT = Customer.AccountNumber Where A.RECID =@ID ");

                cmd.Parameters.AddRange(new SqlParameter[] {
                new SqlParameter("@ID", SqlDbType.Int),
            });
            }
            new SmartCommand(cmd)
            .SetParamValue("@ID", ID);

            dorTokenList item = null;
            // Create SqlCommand to select data from database.
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd), TABLE_NAME))
                if (reader.Read())
                {
                    item = new dorTokenList();
                    // ID is set here from AUTHTRANSID because GetData does not set it.
                    item.ID = reader.GetInt32("ID");
                    GetData(reader, item);
                }
            return item;
        }

        /// <summary>
        /// Select and Get both alias their columns to these names (ACCOUNTNO, CARDNO, CTYPEID,
        /// TRANDATE, PROFILEID), so a new field must be added to both queries.
        /// </summary>
        private static void GetData(SmartDataReader reader, dorTokenListBase dor)
        {
            dor.RECID = reader.GetInt32("RECID");
            dor.AccountNumber = reader.GetString("ACCOUNTNO");
            dor.CardTypeId = reader.GetString("CTYPEID");
            dor.CardNumber = reader.GetString("CARDNO");
            dor.SecureCardData = reader.GetString("SECURECARDDATA");
            dor.Store = reader.GetString("STORE");
            dor.Terminal = reader.GetString("TERMINAL");
            dor.TranDate = reader.GetDateTime("TRANDATE");
            dor.FirstName = reader.GetString("FirstName");
            dor.LastName= reader.GetString("LastName");
            dor.ExpDate = reader.GetDateTime("SECUREDATAEXPIRY");
            dor.CardType = reader.GetString("CARDTYPE");
            dor.ProfileID = reader.GetString("PROFILEID");
        }

        /// <summary>
        /// Update Customer Token
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="hsToken"></param>
        /// <returns></returns>
        public static int UpdateCustomerToken(SqlDatabaseScope scope, Hashtable hsToken)
        {
            // The UPDATE and the SELECT run as one batch matched on CustomerID, CardType and
            // CardNumber. The method returns the first matching ID, or 0 when no token matches and
            // nothing was updated. LastUpdated is taken from the server clock.
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" Update PSCUSTOMERTOKEN Set TokenNumber = @TokenNumber , "
                                                              + " ExpDate = @ExpDate , TokenType = @TokenType , LastUpdated = GetDate() " 
                                                              + " Where CustomerID = @CustomerID And CardType =@CardType And  CardNumber = @CardNumber  " 
                                                              + "  Select ID From PSCUSTOMERTOKEN Where CustomerID = @CustomerID And CardType =@CardType And CardNumber = @CardNumber ");


            // Values are read from the Hashtable by key; a missing key yields null from the
            // indexer.
            scope.Database.AddParameter(cmd, "@TokenNumber", hsToken["TokenNumber"]);
            scope.Database.AddParameter(cmd, "@ExpDate", hsToken["ExpDate"]);
            scope.Database.AddParameter(cmd, "@CustomerID", hsToken["CustomerID"]);
            scope.Database.AddParameter(cmd, "@CardType", hsToken["CardType"]);
            scope.Database.AddParameter(cmd, "@CardNumber", hsToken["CardNumber"]);
            scope.Database.AddParameter(cmd, "@TokenType", hsToken["TokenType"]);
            int ID = 0;
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd)))
            {
                if (reader.Read())
                {
                    ID = reader.GetInt32("ID");
                }
            }

            return ID;
        }

        /// <summary>
        /// Update token type if token type = merchant or customer.
        /// </summary>
        /// <param name="scope"></param>
        public static void UpdateToken(SqlDatabaseScope scope)
        {
            List<int> lstMerchant = new List<int>();            
            List<int> lstCustomer = new List<int>();
          
            // Both ID lists are read before any update runs, so the two selects see the original
            // types. Type 0 then becomes 3 and type 1 becomes 2.
            SqlCommand selectMerchant = scope.Database.GetSqlStringCommand("Select ID from PSCUSTOMERTOKEN Where TokenType = 0 ");
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(selectMerchant)))
            {
               while (reader.Read())
                {
                    lstMerchant.Add(reader.GetInt32("ID"));
                }
            }

            SqlCommand selectCustomer = scope.Database.GetSqlStringCommand("Select ID from PSCUSTOMERTOKEN Where TokenType = 1 ");
            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(selectCustomer)))
            {
                while (reader.Read())
                {
                    lstCustomer.Add(reader.GetInt32("ID"));
                }
            }

            if (lstMerchant.Count > 0)
            {
                // The IDs are joined into the IN list, so IDs 4 and 7 become "4,7". The update is
                // skipped for an empty list, since "IN ( )" is not valid SQL.
                string strMerchantIDs = String.Join(",", lstMerchant);
                SqlCommand updateMerchant = scope.Database.GetSqlStringCommand("Update PSCUSTOMERTOKEN Set TokenType = 3 Where ID in ( " + strMerchantIDs + " )");
                scope.ExecuteNonQuery(updateMerchant);
            }
                
            if (lstCustomer.Count > 0)
            {
                string strCustomerIDs = String.Join(",", lstCustomer);
                SqlCommand updateCustomer = scope.Database.GetSqlStringCommand("Update PSCUSTOMERTOKEN Set TokenType = 2 Where ID in ( " + strCustomerIDs + " )");
                scope.ExecuteNonQuery(updateCustomer);
            }
                
        }

        /// <summary>
        /// Update Default Token
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="ID"></param>
        public static void UpdateIsDefaultToken(SqlDatabaseScope scope, int ID)
        {
            // The defaults of row @ID's customer are cleared before one is set, so afterwards only
            // row @ID has IsDefault = 1 among that customer's tokens; other customers keep theirs.
            // If @ID matches no row, nothing changes.
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" Update PSCUSTOMERTOKEN Set IsDefault =0 , LastUpdated =GetDate()  Where ID In (Select ID From PSCUSTOMERTOKEN Where IsDefault =1 And CustomerID = (Select CustomerID From PSCUSTOMERTOKEN Where ID =@ID))  "
                                                              + "Update PSCUSTOMERTOKEN Set IsDefault = 1 , LastUpdated = GetDate() Where ID =@ID");

            scope.Database.AddParameter(cmd, "@ID", ID);
            scope.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Sets DELETETOKEN = 1 on every transaction for this account and card reference instead of
        /// removing rows. Select's subquery skips such rows, so the token drops out of the list.
        /// </summary>
        public static void DeleteToken(SqlDatabaseScope scope, string CustAcc, int CardRef)
        {
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" UPDATE PSAUTHTRANSACTION SET DELETETOKEN = 1 "
                                                              + " Where CUSTACCOUNT = @CUSTACCOUNT AND CARDREFERENCE = @CARDREFERENCE ");

            scope.Database.AddParameter(cmd, "@CUSTACCOUNT", CustAcc);
            scope.Database.AddParameter(cmd, "@CARDREFERENCE", CardRef);
            scope.ExecuteNonQuery(cmd);
        }

        public static void DeleteAllTokens(SqlDatabaseScope scope)
        {
            // There is no WHERE clause, so every PSAUTHTRANSACTION row is removed; PSCUSTOMERTOKEN
            // is not touched.
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" Delete From PSAUTHTRANSACTION ");

            scope.ExecuteNonQuery(cmd);
        }

        public static void DeleteExpiredTokens(SqlDatabaseScope scope)
        {
            // GetDate()-1 is one day before the current server time. A run at noon removes tokens
            // whose ExpDate is before noon of the previous day.
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" Delete From PSCUSTOMERTOKEN Where ExpDate < GetDate()-1 ");

            scope.ExecuteNonQuery(cmd);
        }

        /// <summary>
        /// Insert customer token
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="hsToken"></param>
        /// <returns></returns>
        public static int InsertCustomerToken(SqlDatabaseScope scope, Hashtable hsToken)
        {
            // SCOPE_IDENTITY after the insert returns the new row's identity, which is read as ID.
            // The method returns 0 if no row is read.
            SqlCommand cmd = scope.Database.GetSqlStringCommand(" Insert Into PSCUSTOMERTOKEN" +
                                                                "(CustomerID ,CardType ,CardNumber ,TokenNumber ,ExpDate, TokenType ," +
                                                                " CashierID , StoreID) " +
                                                                " Values  (@CustomerID ,@CardType ,@CardNumber ,@TokenNumber ,@ExpDate ," +
                                                                " @TokenType , @CashierID , @StoreID)  " +
                                                                " Select SCOPE_IDENTITY() As ID");


            // Uses the same six keys as UpdateCustomerToken, plus CashierID and StoreID.
            scope.Database.AddParameter(cmd, "@TokenNumber", hsToken["TokenNumber"]);
            scope.Database.AddParameter(cmd, "@ExpDate", hsToken["ExpDate"]);
            scope.Database.AddParameter(cmd, "@CustomerID", hsToken["CustomerID"]);
            scope.Database.AddParameter(cmd, "@CardType", hsToken["CardType"]);
            scope.Database.AddParameter(cmd, "@CardNumber", hsToken["CardNumber"]);
            scope.Database.AddParameter(cmd, "@TokenType", hsToken["TokenType"]);
            scope.Database.AddParameter(cmd, "@CashierID", hsToken["CashierID"]);
            scope.Database.AddParameter(cmd, "@StoreID", hsToken["StoreID"]);
            int ID = 0;

            using (SmartDataReader reader = new SmartDataReader(scope.ExecuteReader(cmd)))
            {
                if (reader.Read())
                {
                    ID = reader.GetInt32("ID");
                }
            }

            return ID;
        }
        #endregion

        #region IDAO Members
        /// <summary>
        /// Passed as the table name to the SmartDataReader in Select and Get.
        /// </summary>
        public const string TABLE_NAME = "PSAUTHTRANSACTION";
        public const int TABLE_ID = 1011130021;

        #endregion
    }

}
