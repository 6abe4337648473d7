/*
 * Integration tests for card token data. doTokenList.Select and Get read authorization
 * transactions from PSAUTHTRANSACTION together with customer names, listing one row per account
 * and card. The static token methods insert, update, retype and delete rows in PSCUSTOMERTOKEN,
 * and tsTokenListBase and tsTipTranListBase describe two grids. Auth and Customer seed rows
 * through the shared fixture, Token builds the Hashtable the token methods take, and Clean empties
 * a table before opening the scope a test disposes. Several tests empty a table first, so that
 * counts and single-row assertions are not disturbed by rows other tests left behind.
 */
using System;
using System.Collections;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class TokenListTests : IClassFixture<Database>
    {
        private readonly Database db;

        public TokenListTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Inserts one authorization and returns its record ID (RECID), while transId becomes the
        /// transaction ID. The store is 'S' plus the account, so "C1" gives "SC1", and the expiry
        /// reads back as 31 December 2030.
        /// </summary>
        private int Auth(int transId, string account, string card, string date = "2024-01-02", int processor = 1, string secure = "TOKEN", bool deleted = false)
        {
            return db.Insert(
                "INSERT INTO PSAUTHTRANSACTION (AUTHTRANSID, AUTHTRANSDATE, CUSTACCOUNT, CARDREFERENCE, CARDTYPEID, CARDTYPE, SECURECARDDATA, SECUREDATAEXPIRY, STORE, TERMINAL, PROCESSORTYPE, DELETETOKEN) " +
                "VALUES (@id, @date, @acc, @card, 'VI', 'Visa', @secure, '20301231', 'S' + @acc, 'T1', @proc, @del)",
                "@id", transId, "@date", DateTime.Parse(date), "@acc", account, "@card", card, "@secure", secure, "@proc", processor, "@del", deleted);
        }

        private void Customer(string account, string first, string last)
        {
            db.Execute("INSERT INTO Customer (AccountNumber, FirstName, LastName) VALUES (@a, @f, @l)", "@a", account, "@f", first, "@l", last);
        }

        /// <summary>
        /// Queries the token grid with the table name, key and code taken from its own Build, with
        /// no starting ID and no code filter. The tests pass max 0 to get every row.
        /// </summary>
        private static dolRecord<dorTokenListBase> Page(SqlDatabaseScope scope, int max = 0)
        {
            rrTable grid = tsTokenListBase.Build();
            return doTokenList.Select(scope, new rrTableQuery(grid.Name, grid.Key, grid.Code) { MaxRecords = max }, 0, null);
        }

        private static dorTokenListBase[] List(SqlDatabaseScope scope)
        {
            return Page(scope).Records;
        }

        /// <summary>
        /// Builds the Hashtable that InsertCustomerToken and UpdateCustomerToken read. Unless told
        /// otherwise, the token expires on 1 January 2030 and has type 2, and every token belongs
        /// to cashier 7 and store 3.
        /// </summary>
        private static Hashtable Token(int customer, string card, string token, DateTime? exp = null, int type = 2)
        {
            return new Hashtable { ["CustomerID"] = customer, ["CardType"] = "Visa", ["CardNumber"] = card, ["TokenNumber"] = token,
                ["ExpDate"] = exp ?? new DateTime(2030, 1, 1), ["TokenType"] = type, ["CashierID"] = 7, ["StoreID"] = 3 };
        }

        private object Scalar(string sql, int id = 0)
        {
            return db.Execute(sql, "@id", id);
        }

        /// <summary>
        /// Deletes every row of the named table and then opens a scope, which the caller disposes.
        /// </summary>
        private SqlDatabaseScope Clean(string table)
        {
            db.Execute("DELETE FROM " + table);
            return db.Scope();
        }

        [Fact]
        public void SelectListsTheLatestTokenPerAccountAndCard()
        {
            db.Execute("DELETE FROM Customer");
            Customer("C1", "Ann", "Lee");
            using (SqlDatabaseScope scope = Clean("PSAUTHTRANSACTION"))
            {
                // Transactions 5 and 9 share account and card, so only the later-dated one
                // (latest) is listed. The card-9999 row is flagged deleted and is left out.
                Auth(5, "C1", "1234", processor: 22);
                int latest = Auth(9, "C1", "1234", "2024-03-01");
                Auth(12, "C1", "9999", "2024-04-01", deleted: true);
                dorTokenListBase row = Assert.Single(List(scope));
                Assert.Equal(latest, row.RECID);
                // The card number shows twelve X characters and the last four digits, and the
                // profile reads "Shift4".
                Assert.Equal(new[] { "XXXXXXXXXXXX1234", "C1", "Shift4", "SC1", "T1", "TOKEN", "Ann", "Lee", "Visa", "VI" },
                    new[] { row.CardNumber, row.AccountNumber, row.ProfileID, row.Store, row.Terminal, row.SecureCardData, row.FirstName, row.LastName, row.CardType, row.CardTypeId });
                Assert.Equal(new DateTime(2024, 3, 1), row.TranDate);
                Assert.Equal(new DateTime(2030, 12, 31), row.ExpDate);
                dolRecord<dorTokenListBase> page = Page(scope, 5);
                // With five records per page, the single row gives one record on one page.
                Assert.Equal(new[] { 1, 1 }, new[] { page.RecordCount, page.PageCount });
            }
        }

        [Fact]
        public void GetReadsTheTransactionByRecId()
        {
            Customer("C7", "Cy", "Po");
            int rec = Auth(3, "C7", "4321", processor: 2);
            using (SqlDatabaseScope scope = db.Scope())
            {
                doTokenList dao = new doTokenList();
                // RECID is the record's own ID and ID is the transaction number passed to Auth,
                // here 3; processor 2 is expected to read as "VeriFone".
                dorTokenList token = dao.Get(scope, rec);
                Assert.Equal(new object[] { rec, 3, "SC7", "T1", "TOKEN", "C7", "XXXXXXXXXXXX4321", "VI", "Visa", "VeriFone", "Cy", "Po", new DateTime(2024, 1, 2), new DateTime(2030, 12, 31) },
                    new object[] { token.RECID, token.ID, token.Store, token.Terminal, token.SecureCardData, token.AccountNumber, token.CardNumber, token.CardTypeId, token.CardType,
                        token.ProfileID, token.FirstName, token.LastName, token.TranDate, token.ExpDate });
                // An unknown RECID gives null.
                Assert.Null(dao.Get(scope, rec + 1000));
            }
        }

        [Fact]
        public void InsertCustomerTokenGivesTheNewId()
        {
            using (SqlDatabaseScope scope = db.Scope())
            {
                // Each call returns the ID of the row it inserted, so two inserts in a row give
                // consecutive IDs.
                int first = doTokenList.InsertCustomerToken(scope, Token(1, "1111", "A"));
                int second = doTokenList.InsertCustomerToken(scope, Token(1, "2222", "B"));
                Assert.Equal(first + 1, second);
                Assert.Equal("B", Scalar("SELECT TokenNumber FROM PSCUSTOMERTOKEN WHERE ID = @id AND CashierID = 7 AND StoreID = 3", second));
            }
        }

        [Fact]
        public void UpdateCustomerTokenGivesTheMatchingIdOrZero()
        {
            using (SqlDatabaseScope scope = db.Scope())
            {
                int id = doTokenList.InsertCustomerToken(scope, Token(8, "1111", "A"));
                // The same customer and card find the row inserted above; its token number, expiry
                // and type are rewritten and its ID is returned.
                Assert.Equal(id, doTokenList.UpdateCustomerToken(scope, Token(8, "1111", "A2", new DateTime(2031, 1, 1), 3)));
                Assert.Equal("A2", db.Execute("SELECT TokenNumber FROM PSCUSTOMERTOKEN WHERE ID = @id AND TokenType = 3 AND ExpDate = @d", "@id", id, "@d", new DateTime(2031, 1, 1)));
                // Customer 8 has no row for card 3333, so the result is 0.
                Assert.Equal(0, doTokenList.UpdateCustomerToken(scope, Token(8, "3333", "C")));
            }
        }

        [Fact]
        public void UpdateIsDefaultTokenLeavesOneDefaultPerCustomer()
        {
            using (SqlDatabaseScope scope = Clean("PSCUSTOMERTOKEN"))
            {
                // Tokens a and c belong to customer 2, and b belongs to customer 3.
                int a = doTokenList.InsertCustomerToken(scope, Token(2, "1", "A"));
                int b = doTokenList.InsertCustomerToken(scope, Token(3, "2", "B"));
                int c = doTokenList.InsertCustomerToken(scope, Token(2, "3", "C"));
                doTokenList.UpdateIsDefaultToken(scope, a);
                doTokenList.UpdateIsDefaultToken(scope, b);
                doTokenList.UpdateIsDefaultToken(scope, c);
                // Marking c as default clears a, since both belong to customer 2, while b keeps
                // its flag as the only token of customer 3.
                Assert.Equal(new object[] { false, true, true }, new[] { a, b, c }.Select(id => Scalar("SELECT IsDefault FROM PSCUSTOMERTOKEN WHERE ID = @id", id)));
                // An ID with no row changes nothing, and the two defaults remain.
                doTokenList.UpdateIsDefaultToken(scope, -1);
                Assert.Equal(2, Scalar("SELECT COUNT(*) FROM PSCUSTOMERTOKEN WHERE IsDefault = 1"));
            }
        }

        [Fact]
        public void UpdateTokenRetypesMerchantAndCustomerTokens()
        {
            using (SqlDatabaseScope scope = Clean("PSCUSTOMERTOKEN"))
            {
                // One token of each type from 0 to 3, all for customer 4.
                int[] ids = new[] { 0, 1, 2, 3 }.Select(type => doTokenList.InsertCustomerToken(scope, Token(4, "1", "A", type: type))).ToArray();
                doTokenList.UpdateToken(scope);
                // Types 0 and 3 end as 3, while types 1 and 2 end as 2.
                Assert.Equal(new[] { 3, 2, 2, 3 }, ids.Select(id => (int)Scalar("SELECT TokenType FROM PSCUSTOMERTOKEN WHERE ID = @id", id)));
            }
        }

        [Fact]
        public void DeleteTokenFlagsTheAccountsCard()
        {
            Customer("D1", "Dee", "Fox");
            Auth(1, "D1", "5555");
            int other = Auth(2, "D1", "6666");
            using (SqlDatabaseScope scope = db.Scope())
            {
                // The card is passed as a number. Only the transaction for card 5555 of D1 is
                // flagged, so the list still shows D1's other card.
                doTokenList.DeleteToken(scope, "D1", 5555);
                Assert.Equal(1, Scalar("SELECT COUNT(*) FROM PSAUTHTRANSACTION WHERE CARDREFERENCE = '5555' AND DELETETOKEN = 1"));
                Assert.Equal(other, Assert.Single(List(scope).Where(t => t.AccountNumber == "D1")).RECID);
            }
        }

        [Fact]
        public void DeleteAllTokensRemovesEveryTransaction()
        {
            Auth(1, "E1", "1");
            Auth(2, "E2", "2", deleted: true);
            using (SqlDatabaseScope scope = db.Scope())
            {
                // Every transaction goes, including one already flagged for deletion.
                doTokenList.DeleteAllTokens(scope);
                Assert.Equal(0, Scalar("SELECT COUNT(*) FROM PSAUTHTRANSACTION"));
            }
        }

        [Fact]
        public void DeleteExpiredTokensRemovesTokensExpiredOverADayAgo()
        {
            using (SqlDatabaseScope scope = Clean("PSCUSTOMERTOKEN"))
            {
                // One token expired 25 hours ago and one 23 hours ago. Only the older is removed,
                // so the cut-off lies between them, about one day back.
                doTokenList.InsertCustomerToken(scope, Token(5, "1", "OLD", DateTime.Now.AddHours(-25)));
                int kept = doTokenList.InsertCustomerToken(scope, Token(5, "2", "NEW", DateTime.Now.AddHours(-23)));
                doTokenList.DeleteExpiredTokens(scope);
                Assert.Equal(kept, Scalar("SELECT ID FROM PSCUSTOMERTOKEN"));
                Assert.Equal(1, Scalar("SELECT COUNT(*) FROM PSCUSTOMERTOKEN"));
            }
        }

        [Fact]
        public void TokenListBuildDescribesTheGrid()
        {
            rrTable t = tsTokenListBase.Build();
            Assert.Equal(new[] { "PSAUTHTRANSACTION", "Card Tokens", "ID", "RECID" }, new[] { t.Name, t.Caption, t.Key, t.Code });
            Assert.Equal("STORE;TERMINAL;AUTHTRANSDATE;CARDREFERENCE;SECURECARDDATA;CARDTYPEID;PROFILEID;CUSTACCOUNT", string.Join(";", t.Columns.Select(c => c.Name)));
            // Column 7 is CUSTACCOUNT, related under the name ACCOUNTNO to Customer.AccountNumber.
            rrTableRelation customer = t.Columns[7].Relations["ACCOUNTNO"];
            Assert.Equal(new[] { "Customer", "CUSTACCOUNT", "AccountNumber" }, new[] { customer.Table, customer.Key, customer.Field });
        }

        [Fact]
        public void TipTranListBuildDescribesTheGrid()
        {
            rrTable t = tsTipTranListBase.Build();
            Assert.Equal(new[] { "RRMPS_AuthPrint", "Tip Transactions", "ID" }, new[] { t.Name, t.Caption, t.Key });
            Assert.Equal("Transaction No;Transaction Type;Is Authorized;Is Finalized;Cashier Number;First Name;Last Name;Account Number", string.Join(";", t.Columns.Select(c => c.Caption)));
            // Cashier Number (column 4) and Account Number (column 7) carry relations whose table
            // names are C and CT.
            Assert.Equal("C", t.Columns[4].Relations["Number"].Table);
            Assert.Equal("CT", t.Columns[7].Relations["AccountNumber"].Table);
        }

        [Fact]
        public void SelectLeavesOutIncompleteAndUnknownCustomerGroups()
        {
            db.Execute("DELETE FROM Customer");
            Customer("G1", "Gil", "Ma");
            Customer("G2", "Gus", "No");
            // A customer with an empty account exists, yet the empty-account transaction is still
            // left out.
            Customer("", "Nil", "Acc");
            using (SqlDatabaseScope scope = Clean("PSAUTHTRANSACTION"))
            {
                // Seeds an empty account, a row with empty secure data, two rows for one G1 card,
                // an account with no customer, and a G2 row with processor 99.
                Auth(1, "", "1000");
                Auth(2, "G1", "2000", secure: "");
                Auth(3, "G1", "3000", "2024-05-01");
                int highest = Auth(4, "G1", "3000", "2024-04-01");
                Auth(5, "NOBODY", "4000");
                int shown = Auth(6, "G2", "5000", processor: 99);
                dorTokenListBase[] rows = List(scope);
                // A group whose highest ID and latest date are on two rows shows the highest ID's row.
                Assert.Equal(new[] { highest, shown }, rows.Select(r => r.RECID));
                // Processor 99 shows an empty ProfileID.
                Assert.Equal("", rows[1].ProfileID);
                // A null query gives null.
                Assert.Null(doTokenList.Select(scope, null, 0, null));
            }
        }

        [Fact]
        public void UpdateTokenWithoutMerchantOrCustomerTokensChangesNothing()
        {
            using (SqlDatabaseScope scope = Clean("PSCUSTOMERTOKEN"))
            {
                // Runs first on an empty table and must not fail; a lone type-3 token then keeps
                // its type.
                doTokenList.UpdateToken(scope);
                int id = doTokenList.InsertCustomerToken(scope, Token(6, "1", "A", type: 3));
                doTokenList.UpdateToken(scope);
                Assert.Equal(3, Scalar("SELECT TokenType FROM PSCUSTOMERTOKEN WHERE ID = @id", id));
            }
        }
    }
}
