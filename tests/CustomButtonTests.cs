/*
 * Checks the custom button data object: reading all buttons, writing each one according to its
 * record state, and refusing a write when the stored row changed after it was read. Each test
 * empties CustomButtons first, so Get returns only the rows that test inserts. Stale copies are
 * detected through the row TimeStamp that Get fills in.
 */
using System.Data;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class CustomButtonTests : IClassFixture<Database>
    {
        private readonly Database db;

        public CustomButtonTests(Database db)
        {
            this.db = db;
        }

        [Fact]
        public void GetReadsButtonsByNumber()
        {
            db.Execute("DELETE FROM CustomButtons");
            // Button 2 is inserted before button 1 and has every column set, including a
            // three-byte picture. Button 1 has only a number and a caption, so its picture stays
            // null.
            db.Execute("INSERT INTO CustomButtons (Number, Caption, Command, Description, Picture, Style, HQID, MaskColor, UseMask) "
                + "VALUES (2, 'Two', 'cmd2', 'Second', @p, 1, 4, 255, 1)", "@p", new byte[] { 1, 2, 3 });
            db.Execute("INSERT INTO CustomButtons (Number, Caption) VALUES (1, 'One')");
            using (var scope = db.Scope())
            {
                dorCustomButton[] b = new doCustomButton().Get(scope);
                // The buttons were inserted in reverse, yet the expected order is One then Two, so
                // Get returns them ordered by Number.
                Assert.Equal(new[] { "One", "Two" }, b.Select(x => x.Caption));
                Assert.Equal(new object[] { 2, "cmd2", "Second", 1, 4, 255, true }, new object[] { b[1].Number, b[1].Command, b[1].Description, b[1].Style, b[1].HQID, b[1].MaskColor, b[1].UseMask });
                Assert.Equal(new byte[] { 1, 2, 3 }, b[1].Picture);
                Assert.Null(b[0].Picture);
                // Even the minimal row gets a timestamp, which Update later compares against.
                Assert.NotNull(b[0].TimeStamp);
            }
        }

        [Fact]
        public void UpdateCreatesModifiesAndRemoves()
        {
            db.Execute("DELETE FROM CustomButtons");
            using (var scope = db.Scope())
            {
                var o = new doCustomButton();
                var d = new dorCustomButton { Number = 5, Caption = "Five", Command = "run", Description = "d", Picture = new byte[] { 9 },
                    HQID = 1, Style = 2, MaskColor = 3, UseMask = true, RecState = DataRecState.New };
                // Update inserts a New record and then resets its state to Unchanged.
                o.Update(scope, d);
                Assert.Equal(DataRecState.Unchanged, d.RecState);
                dorCustomButton read = o.Get(scope).Single();
                Assert.Equal(new object[] { 5, "Five", "run", "d", 1, 2, 3, true }, new object[] { read.Number, read.Caption, read.Command, read.Description, read.HQID, read.Style, read.MaskColor, read.UseMask });
                Assert.Equal(new byte[] { 9 }, read.Picture);

                read.Caption = "Changed";
                // A null Picture on a Modified record is expected to clear the stored picture
                // instead of keeping the old bytes.
                read.Picture = null;
                read.RecState = DataRecState.Modified;
                o.Update(scope, read);
                dorCustomButton again = o.Get(scope).Single();
                Assert.Equal("Changed", again.Caption);
                Assert.Null(again.Picture);

                // Deletion also goes through Update and is chosen by the Deleted state.
                again.RecState = DataRecState.Deleted;
                o.Update(scope, again);
                Assert.Empty(o.Get(scope));
            }
        }

        [Fact]
        public void StaleTimeStampIsRefused()
        {
            db.Execute("DELETE FROM CustomButtons");
            db.Execute("INSERT INTO CustomButtons (Number, Caption) VALUES (1, 'One')");
            using (var scope = db.Scope())
            {
                var o = new doCustomButton();
                dorCustomButton stale = o.Get(scope).Single();
                // Changing the row behind the copy read earlier gives the row a new timestamp, so
                // the copy's timestamp no longer matches.
                db.Execute("UPDATE CustomButtons SET Caption = 'Other'");
                stale.Caption = "Mine";
                stale.RecState = DataRecState.Modified;
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, stale));
                // The refused write leaves the record in the Modified state.
                Assert.Equal(DataRecState.Modified, stale.RecState);
                stale.RecState = DataRecState.Deleted;
                Assert.Throws<DBConcurrencyException>(() => o.Update(scope, stale));
                // The other writer's caption survives both the refused update and the refused
                // delete.
                Assert.Equal("Other", o.Get(scope).Single().Caption);
            }
        }
    }
}
