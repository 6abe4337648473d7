/*
 * Tests doCashiers end to end on the class-shared Database. It covers login lookup with password
 * decryption, and reads joined to login roles, application roles and taskpads. It also covers
 * insert, change and delete through Update and Delete, and the static helpers that take a
 * connection string for failed logons, password reset, lockout, role checks and time cards.
 * Passwords are sealed with Cryptographer before storage, so stored text is compared only after
 * Decrypt. Tests that change global settings restore them in finally blocks so later tests see the
 * original values.
 */
using System;
using System.Data;
using System.Linq;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;
using MELDADEX.APP.DB;
using MELDADEX.RMS.Common;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class CashierTests : IClassFixture<Database>
    {
        private readonly Database db;

        public CashierTests(Database db)
        {
            this.db = db;
        }

        private int Add(string number, string name, string password = null)
        {
            // Every cashier is seeded with store 3, floor limit 12.5, security level 4, drawer 2
            // and over/short 1.5. The password is stored exactly as given, so callers seal it
            // first when needed.
            return db.Insert("INSERT INTO Cashier (Number, Name, Password, StoreID, FloorLimit, SecurityLevel, CashDrawerNumber, MaxOverShortPercent) "
                + "VALUES (@n, @m, @p, 3, 12.5, 4, 2, 1.5)", "@n", number, "@m", name, "@p", password);
        }

        private int Role(string code, int type)
        {
            // PrivilegesType tells the role kind: the tests use 1 for a POS role and 0 for a
            // manager role.
            return db.Insert("INSERT INTO MELDADEX_ApplicationRole (Code, Name, PrivilegesType) VALUES (@c, @c, @t)",
                "@c", code, "@t", type);
        }

        private void LoginRole(int cashier, int? pos, int? manager)
        {
            // Either role may be null, giving a login-role row with no POS or no manager role.
            db.Execute("INSERT INTO MELDADEX_LoginRole (CashierID, PosRoleID, ManagerRoleID) VALUES (@c, @p, @m)", "@c", cashier, "@p", pos, "@m", manager);
        }

        private object Value(string sql, int id)
        {
            // Runs a scalar query whose only parameter is @id.
            return db.Execute(sql, "@id", id);
        }

        [Fact]
        public void LoginGivesTheCashierWithItsPasswordDecrypted()
        {
            // The first cashier's password is sealed by Cryptographer; the second one's is stored
            // as plain text.
            int id = Add("L100", "Lou", Cryptographer.Encrypt("pw1"));
            Add("L101", "Plain", "notsealed");
            using (var scope = db.Scope())
            {
                // Login finds the cashier by number and returns the stored password decrypted; the
                // stored drawer 2 reads as DrawerNumber.Drawer2.
                dorCashiers d = doCashiers.Login(scope, "L100", "pw1");
                Assert.Equal(new object[] { id, "L100", "Lou", "pw1", 3, 12.5m, 4, DrawerNumber.Drawer2, 1.5m },
                    new object[] { d.ID, d.Number, d.Name, d.Password, d.StoreID, d.FloorLimit, d.SecurityLevel, d.CashDrawerNumber, d.MaxOverShortPercent });
                // A password that Cryptographer did not seal is given as stored.
                Assert.Equal("notsealed", doCashiers.Login(scope, "L101", null).Password);
                // An unknown number gives null.
                Assert.Null(doCashiers.Login(scope, "NOPE", "pw1"));
            }
        }

        [Fact]
        public void GetReadsTheRolesAndTaskpad()
        {
            // pos is a POS role and mgr a manager role by PrivilegesType; tp is a taskpad later
            // linked only to the first cashier.
            int pos = Role("CASH", 1), mgr = Role("BOSS", 0);
            int tp = db.Insert("INSERT INTO Taskpad (TaskpadName) VALUES ('Front')");
            int a = Add("G1", "Ann"), b = Add("G2", "Bob"), c = Add("G3", "Cy"), e = Add("G4", "Eve");
            db.Execute("UPDATE Cashier SET POSTaskpad = @t WHERE ID = @a", "@t", tp, "@a", a);
            LoginRole(a, pos, mgr);
            // b holds the manager role in its POS slot and the built-in full-access role as
            // manager; c below has no POS role, and e gets no login-role row at all.
            LoginRole(b, mgr, (int)RoleType.FullAccessRole);
            LoginRole(c, null, (int)RoleType.ViewOnlyAccessRole);
            using (var scope = db.Scope())
            {
                var o = new doCashiers();
                dorCashiers d = o.Get(scope, a);
                // Get joins the login role's POS and manager roles for their codes and the taskpad
                // for its name.
                Assert.Equal(new object[] { "G1", pos, "CASH", mgr, "BOSS", tp, "Front" },
                    new object[] { d.Number, d.POSRoleID, d.POSCode, d.StoreManagerID, d.StoreManagerCode, d.POSTaskpad, d.TaskpadName });
                // LoginRoleID carries the ID of the login-role row found for the cashier.
                Assert.True(d.LoginRoleID > 0);
                // A manager role (PrivilegesType 0) is no POS role; the built-in roles have no row.
                d = o.Get(scope, b);
                Assert.Equal(new object[] { 0, "", (int)RoleType.FullAccessRole, "<Full Access>", null },
                    new object[] { d.POSRoleID, d.POSCode, d.StoreManagerID, d.StoreManagerCode, d.TaskpadName });
                d = o.Get(scope, c);
                Assert.Equal(new object[] { (int)RoleType.ViewOnlyAccessRole, "<View Only Access>" }, new object[] { d.StoreManagerID, d.StoreManagerCode });
                d = o.Get(scope, e);
                // A cashier with no login-role row reads zeros and empty codes rather than
                // failing.
                Assert.Equal(new object[] { 0, 0, "", 0, "" }, new object[] { d.LoginRoleID, d.POSRoleID, d.POSCode, d.StoreManagerID, d.StoreManagerCode });
                Assert.Null(o.Get(scope, e + 100));

                Assert.Equal("Bob", doCashiers.Select(scope, null, b, null).Records.Single().Name);
                // Select with ID 0 and no query reads every cashier; only the G numbers are
                // checked because other tests add cashiers too.
                Assert.Equal(new[] { "G1", "G2", "G3", "G4" }, doCashiers.Select(scope, null, 0, null).Records.Select(r => r.Number).Where(n => n.StartsWith("G")));
            }
        }

        [Fact]
        public void UpdateInsertsChangesAndDeleteRemoves()
        {
            int pos = Role("P", 1), mgr = Role("M", 0);
            using (var scope = db.Scope())
            {
                var o = new doCashiers();
                int before = doCashiers.Count(scope);
                // RecState Inserted marks the record as new; the password is given in plain text.
                var d = new dorCashiers { Number = "U1", Name = "Una", Password = "secret", POSRoleID = pos, StoreManagerID = mgr, PasswordChangedDate = new DateTime(2024, 1, 2), RecState = DataRecState.Inserted };
                // Update inserts the cashier and its login role, fills d.ID and stores the
                // password sealed.
                o.Update(scope, new doaCashiers(d));
                Assert.Equal(before + 1, doCashiers.Count(scope));
                string stored = (string)Value("SELECT Password FROM Cashier WHERE ID = @id", d.ID);
                // The column holds sealed text, and Cryptographer.Decrypt turns it back into the
                // plain password.
                Assert.NotEqual("secret", stored);
                Assert.Equal("secret", Cryptographer.Decrypt(stored));
                dorCashiers got = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "Una", "secret", "P", "M" }, new object[] { got.Name, got.Password, got.POSCode, got.StoreManagerCode });

                // The inserted record itself is changed: it holds its login role's ID.
                d.Name = "Una B";
                // Switching the manager role to the built-in full-access role must update the
                // existing login-role row, not add a second one.
                d.StoreManagerID = (int)RoleType.FullAccessRole;
                d.RecState = DataRecState.Modified;
                o.Update(scope, new doaCashiers(d));
                got = o.Get(scope, d.ID);
                // Saving other fields keeps the date the password was changed.
                Assert.Equal(new object[] { "Una B", "secret", "<Full Access>", new DateTime(2024, 1, 2) }, new object[] { got.Name, got.Password, got.StoreManagerCode, got.PasswordChangedDate });
                Assert.Equal(1, Convert.ToInt32(Value("SELECT COUNT(*) FROM MELDADEX_LoginRole WHERE CashierID = @id", d.ID)));

                // A CashierExt row is added so the check below proves Delete also removes the
                // extension row along with the login role.
                db.Execute("INSERT INTO CashierExt (CashierID) VALUES (@id)", "@id", d.ID);
                o.Delete(scope, got);
                Assert.Equal(before, doCashiers.Count(scope));
                Assert.Equal(0, Convert.ToInt32(Value("SELECT (SELECT COUNT(*) FROM MELDADEX_LoginRole WHERE CashierID = @id) + (SELECT COUNT(*) FROM CashierExt WHERE CashierID = @id)", d.ID)));
                // Deleting the same cashier again throws DBConcurrencyException.
                Assert.Throws<DBConcurrencyException>(() => o.Delete(scope, got));
            }
        }

        [Fact]
        public void UpdateAddsTheMissingLoginRoleAndWritesOnlyMarkedRecords()
        {
            int id = Add("N1", "Ned");
            using (var scope = db.Scope())
            {
                var o = new doCashiers();
                dorCashiers d = o.Get(scope, id);
                d.Name = "Unmarked";
                // A changed record that is not marked Modified is skipped by Update, so the old
                // name stays.
                o.Update(scope, new doaCashiers(d));
                Assert.Equal("Ned", o.Get(scope, id).Name);

                d.StoreManagerID = (int)RoleType.ViewOnlyAccessRole;
                d.RecState = DataRecState.Modified;
                // Now marked Modified, the record writes the earlier name change too and, as this
                // cashier had no login-role row, adds one for the view-only role.
                o.Update(scope, new doaCashiers(d));
                d = o.Get(scope, id);
                // The null password seeded by Add reads back as empty text after the update.
                Assert.Equal(new object[] { "Unmarked", "<View Only Access>", "" }, new object[] { d.Name, d.StoreManagerCode, d.Password });
                // An empty password is stored empty, not sealed.
                Assert.Equal("", Value("SELECT Password FROM Cashier WHERE ID = @id", id));
            }
        }

        [Fact]
        public void LogonPasswordRolesConfigurationAndTimeCardReachTheirTables()
        {
            int a = Add("S1", "Sam", Cryptographer.Encrypt("old")), b = Add("S2", "Sue");
            // The login-role table is cleared so the role checks below see only these two
            // cashiers.
            db.Execute("DELETE FROM MELDADEX_LoginRole");
            LoginRole(a, null, (int)RoleType.FullAccessRole);
            LoginRole(b, null, null);
            // Configuration is replaced by a single row holding the store name and a lockout
            // period of 10.
            db.Execute("DELETE FROM Configuration; INSERT INTO Configuration (StoreName, LockOutPeriod) VALUES ('Main', 10)");

            // These static helpers take a connection string instead of a scope and write to the
            // Cashier row found by number.
            doCashiers.updateFailedLogonAttempts("S1", db.ConnectionString, 3);
            Assert.Equal(3, Value("SELECT FailedLogonAttempts FROM Cashier WHERE ID = @id", a));
            db.Execute("UPDATE Cashier SET PasswordResetFlag = 1 WHERE ID = @a", "@a", a);
            // Setting a new password stores it sealed and clears PasswordResetFlag.
            doCashiers.updatePasswordResetFlag("S1", "new", db.ConnectionString);
            Assert.Equal("new", Cryptographer.Decrypt((string)Value("SELECT Password FROM Cashier WHERE ID = @id", a)));
            Assert.Equal(false, Value("SELECT PasswordResetFlag FROM Cashier WHERE ID = @id", a));
            using (var scope = db.Scope())
            {
                Assert.True(doCashiers.HasFullAccessRoleAssigned(scope, b));
                Assert.False(doCashiers.HasFullAccessRoleAssigned(scope, a));
                // Cashiers with no manager role are listed as unassigned; S1 holds the full-access
                // role and is left out.
                string[] unassigned = doCashiers.GetManagerRoleNotAssignedCashiers(scope).Select(c => c.Number).ToArray();
                Assert.Contains("S2", unassigned);
                Assert.DoesNotContain("S1", unassigned);
            }
            // The password settings are read from the Configuration row into a DataTable.
            DataTable t = doCashiers.PasswordconfigDetails(db.ConnectionString);
            Assert.Equal(new object[] { "Main", 10 }, new object[] { t.Rows[0]["StoreName"], t.Rows[0]["LockOutPeriod"] });

            int reg = db.Insert("INSERT INTO Register (Number) VALUES (7)");
            int store = ApplicationSession.Configuration.StoreID;
            try
            {
                // SaveTimeCard takes its store from ApplicationSession.Configuration.StoreID, so
                // it is set here and restored in finally.
                ApplicationSession.Configuration.StoreID = 5;
                // The register is given by number, here 7, and the time card must hold the ID of
                // the Register row with that number.
                int card = doCashiers.SaveTimeCard(db.ConnectionString, new dorCashiers { ID = a }, "Clerk", 7, new DateTime(2024, 3, 1, 8, 30, 0));
                // SQL flattens the row into one string so store, register, cashier, profile and
                // time-in to the minute are compared at once.
                Assert.Equal("5|" + reg + "|" + a + "|Clerk|2024-03-01 08:30", Value("SELECT CAST(StoreID AS nvarchar) + '|' + CAST(RegisterID AS nvarchar) + '|' "
                    + "+ CAST(CashierID AS nvarchar) + '|' + CashierProfile + '|' + CONVERT(nvarchar(16), TimeIn, 120) FROM TimeCard WHERE ID = @id", card));
            }
            finally
            {
                ApplicationSession.Configuration.StoreID = store;
            }
        }

        [Fact]
        public void LockOutResetsOnlyCashiersPastThePeriod()
        {
            int a = Add("K1", "Kim"), b = Add("K2", "Kit");
            db.Execute("DELETE FROM Configuration; INSERT INTO Configuration (LockOutPeriod) VALUES (10)");
            doCashiers.updateFailedLogonAttempts("K1", db.ConnectionString, 3);
            doCashiers.updateFailedLogonAttempts("K2", db.ConnectionString, 2);
            // Only b's LastUpdated is pushed back 11 minutes, past the 10-minute period; a was
            // just updated.
            db.Execute("UPDATE Cashier SET LastUpdated = DATEADD(minute, -11, GETDATE()) WHERE ID = @b", "@b", b);
            // The reset clears failed attempts only for cashiers whose last update is older than
            // the lockout period.
            doCashiers.updateFailedLogonAttemptsAfterLockOutPeriod(db.ConnectionString);
            Assert.Equal(3, Value("SELECT FailedLogonAttempts FROM Cashier WHERE ID = @id", a));
            Assert.Equal(0, Value("SELECT FailedLogonAttempts FROM Cashier WHERE ID = @id", b));
        }

        [Fact]
        public void RecordsAndGridTable()
        {
            var d = new dorCashiers { ID = 4, Number = "R1", Name = "Rae", Password = "x", FloorLimit = 2m, CashDrawerNumber = DrawerNumber.Drawer1, POSTaskpad = 6, TaskpadName = "T", Inactive = true, PasswordChangedDate = new DateTime(2024, 3, 1) };
            // GetRecord copies the record's fields, including the password, into recCashiers.
            recCashiers rec = d.GetRecord();
            Assert.Equal(new object[] { 4, "R1", "Rae", "x", 2m, DrawerNumber.Drawer1, 6, "T", true },
                new object[] { rec.ID, rec.Number, rec.Name, rec.Password, rec.FloorLimit, rec.CashDrawerNumber, rec.POSTaskpad, rec.TaskpadName, rec.Inactive });
            // recCashiersUpdate is built from that record and is checked to carry the
            // password-changed date; the password is not compared there.
            var upd = new recCashiersUpdate(rec);
            Assert.Equal(new object[] { 4, "R1", "Rae", 2m, 6, "T", true, new DateTime(2024, 3, 1) }, new object[] { upd.ID, upd.Number, upd.Name, upd.FloorLimit, upd.POSTaskpad, upd.TaskpadName, upd.Inactive, upd.PasswordChangedDate });
            // The grid description has 22 columns, with LastUpdated first and the POS and manager
            // role codes, under aliases P and M, last.
            rrTable t = tsCashiersBase.Build();
            Assert.Equal(new object[] { "Cashier", "Cashiers", "ID", 22 }, new object[] { t.Name, t.Caption, t.Key, t.Columns.Count });
            Assert.Equal(new[] { "LastUpdated", "[P].Code", "[M].Code" }, new[] { t.Columns[0], t.Columns[20], t.Columns[21] }.Select(c => c.Name));
        }
    }
}
