/*
 * Integration tests that drive the schedule data objects against the shared Database fixture.
 * Single schedules are read with their segment rows, inserted, changed and deleted through
 * doSchedule, and lists are paged, filtered and queried through doScheduleList. Each test builds
 * its own rows with the Add and Segments helpers. Stored segments are compared through Stored,
 * which flattens them into sorted strings so the order in which rows are read does not matter. All
 * work runs inside a scope opened from the fixture, and the list test empties the Schedule table
 * first so its record counts are exact.
 */
using System;
using System.Data;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    /// <summary>
    /// xUnit creates one Database for the whole class and passes it to every test, so rows written
    /// by one test stay visible to the others unless a test deletes them first.
    /// </summary>
    public class ScheduleTests : IClassFixture<Database>
    {
        private readonly Database db;

        public ScheduleTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Builds an in-memory segment table shaped like the one dorSchedule carries. Each row
        /// array is HQID, StartDay, EndDay, start hour and end hour, so { 1, 1, 5, 9, 18 } means
        /// HQID 1, days 1 to 5, from 09:00 to 18:00.
        /// </summary>
        private static DataTable Segments(params int[][] rows)
        {
            var t = new DataTable();
            // Columns are added by name only, so they take the DataTable default string type;
            // Stored converts the times back with Convert.ToDateTime.
            foreach (string c in new[] { "ID", "HQID", "StartDay", "EndDay", "StartTime", "EndTime" })
                t.Columns.Add(c);
            foreach (int[] r in rows)
                t.Rows.Add(0, r[0], r[1], r[2], new DateTime(1900, 1, 1, r[3], 0, 0), new DateTime(1900, 1, 1, r[4], 0, 0));
            return t;
        }

        /// <summary>
        /// Turns each segment row into "HQID StartDay EndDay startHour endHour" and sorts the
        /// strings. A segment for HQID 1 covering days 2 to 6 from 8 to 17 reads "1 2 6 8 17",
        /// whatever order the rows come back in.
        /// </summary>
        private static string[] Stored(dorSchedule d)
        {
            return d.Listschedule.Rows.Cast<DataRow>()
                .Select(r => string.Join(" ", r["HQID"], r["StartDay"], r["EndDay"], Convert.ToDateTime(r["StartTime"]).Hour, Convert.ToDateTime(r["EndTime"]).Hour))
                .OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// Inserts a schedule with HQID 3 and gives back what db.Insert returns, which the tests
        /// use as the schedule ID; an increment of 30 reads back as ScheduleIncrement.Minutes30.
        /// </summary>
        private int Add(string description, int increment)
        {
            return db.Insert("INSERT INTO Schedule (Description, Increment, HQID) VALUES (@d, @i, 3)",
                "@d", description, "@i", increment);
        }

        [Fact]
        public void GetReadsScheduleWithSegments()
        {
            int id = Add("Weekdays", 30);
            db.Execute("INSERT INTO ScheduleSegment (HQID, ScheduleID, StartDay, EndDay, StartTime, EndTime) VALUES (1, @s, 2, 6, '19000101 08:00:00', '19000101 17:00:00')", "@s", id);
            using (var scope = db.Scope())
            {
                var o = new doSchedule();
                // The start and end day and hour on the record are expected to equal those of its
                // single segment: days 2 to 6, hours 8 to 17.
                dorSchedule d = o.Get(scope, id);
                Assert.Equal(new object[] { id, "Weekdays", ScheduleIncrement.Minutes30, 2, 6, 8, 17 },
                    new object[] { d.ID, d.Description, d.Increment, d.StartDay, d.EndDay, d.StartTime.Hour, d.EndTime.Hour });
                Assert.Equal(new[] { "1 2 6 8 17" }, Stored(d));
                // The update record built from GetRecord must carry the same fields, and its
                // Listschedule is expected to equal the table of the record it came from.
                var upd = new recScheduleUpdate(d.GetRecord());
                Assert.Equal(new object[] { id, "Weekdays", ScheduleIncrement.Minutes30, 2, 6, d.Listschedule },
                    new object[] { upd.ID, upd.Description, upd.Increment, upd.StartDay, upd.EndDay, upd.Listschedule });
                // A schedule with no segments reads back with an empty table rather than null,
                // while an ID with no schedule gives null.
                Assert.Empty(o.Get(scope, Add("Empty", 60)).Listschedule.Rows);
                Assert.Null(o.Get(scope, id + 100));
            }
        }

        [Fact]
        public void UpdateInsertsNewScheduleAndSegmentsThenDeleteRemovesBoth()
        {
            using (var scope = db.Scope())
            {
                var o = new doSchedule();
                int before = doSchedule.Count(scope);
                // A New record with two segments; Hours1 is expected to be stored as 60 in the
                // Increment column.
                var d = new dorSchedule { Description = "Shop", HQID = 5, Increment = ScheduleIncrement.Hours1, RecState = DataRecState.New,
                    Listschedule = Segments(new[] { 1, 1, 5, 9, 18 }, new[] { 1, 6, 7, 10, 14 }) };
                // Update takes the record wrapped in doaSchedule. Afterwards the record must be
                // Unchanged and hold the new ID that the reads below use.
                o.Update(scope, new doaSchedule(d));
                Assert.Equal(DataRecState.Unchanged, d.RecState);
                Assert.Equal(before + 1, doSchedule.Count(scope));
                Assert.Equal(60, Convert.ToInt32(db.Execute("SELECT Increment FROM Schedule WHERE ID = @id", "@id", d.ID)));
                dorSchedule read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "Shop", ScheduleIncrement.Hours1 }, new object[] { read.Description, read.Increment });
                Assert.Equal(new[] { "1 1 5 9 18", "1 6 7 10 14" }, Stored(read));

                // Delete must remove the schedule and every segment pointing at it; a second
                // delete of the already removed record throws DBConcurrencyException.
                o.Delete(scope, read);
                Assert.Null(o.Get(scope, d.ID));
                Assert.Equal(0, Convert.ToInt32(db.Execute("SELECT COUNT(*) FROM ScheduleSegment WHERE ScheduleID = @id", "@id", d.ID)));
                Assert.Throws<DBConcurrencyException>(() => o.Delete(scope, read));
            }
        }

        [Fact]
        public void UpdateChangedScheduleClearsUpdatesAndAddsSegments()
        {
            using (var scope = db.Scope())
            {
                var o = new doSchedule();
                // Three one-day segments for days 1, 2 and 3, all from 8 to 12 for HQID 1.
                var d = new dorSchedule { Description = "Old", HQID = 7, Increment = ScheduleIncrement.Minutes15, RecState = DataRecState.New,
                    Listschedule = Segments(new[] { 1, 1, 1, 8, 12 }, new[] { 1, 2, 2, 8, 12 }, new[] { 1, 3, 3, 8, 12 }) };
                o.Update(scope, new doaSchedule(d));

                dorSchedule read = o.Get(scope, d.ID);
                read.Description = "New";
                read.Increment = ScheduleIncrement.Minutes30;
                // Clearschedule names the segment to drop and Listschedule the rows to write. HQID
                // is not set again and must stay 7.
                read.Clearschedule = Segments(new[] { 1, 1, 1, 8, 12 });
                read.Listschedule = Segments(new[] { 4, 2, 5, 8, 20 }, new[] { 4, 6, 6, 9, 11 });
                read.RecState = DataRecState.Changed;
                o.Update(scope, new doaSchedule(read));

                read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "New", ScheduleIncrement.Minutes30, 7 }, new object[] { read.Description, read.Increment, read.HQID });
                // After the update the day-3 segment is untouched, the day-1 and old day-2
                // segments no longer appear, and both listed rows are present.
                Assert.Equal(new[] { "1 3 3 8 12", "4 2 5 8 20", "4 6 6 9 11" }, Stored(read));
            }
        }

        [Fact]
        public void ListGetPagesFindFiltersIndexesAndSelect()
        {
            // Empties Schedule so the counts below cover only these three rows.
            db.Execute("DELETE FROM Schedule");
            int a = Add("Morning", 15), b = Add("Midday", 30);
            Add("Evening", 60);
            using (var scope = db.Scope())
            {
                // MaxRecords 1 makes each page hold one record, so a match count of 2 also gives a
                // page count of 2.
                var query = new rrTableQuery(doSchedule.TABLE_NAME, "ID", "Description") { MaxRecords = 1 };
                // The "M" start matches Morning and Midday, and the first page is expected to hold
                // Morning.
                dolRecord<dorScheduleBase> page = doScheduleList.Get(scope, query, 0, "M");
                Assert.Equal(new object[] { a, "Morning", ScheduleIncrement.Minutes15, 2, 2 },
                    new object[] { page.Records.Single().ID, page.Records[0].Description, page.Records[0].Increment, page.PageCount, page.RecordCount });
                // A null query gives every row, here 3.
                Assert.Equal(3, doScheduleList.Get(scope, null, 0, null).RecordCount);
                // Passing b as the ID reads that record, the 30-minute Midday.
                Assert.Equal(ScheduleIncrement.Minutes30, doScheduleList.Get(scope, query, b, null).Records.Single().Increment);

                query.MaxRecords = 0;
                // MaxRecords 0 is set before Find, and the Increment condition starting with "3"
                // keeps the 30-minute row only.
                query.SystFilters = new[] { new rrFilterConditionSql("Increment", rrFilterComparisionOperator.StartWith, "3"),
                    new rrFilterConditionSql("ID", rrFilterComparisionOperator.StartWith, "9") };
                Assert.Equal(new[] { "Midday" }, doScheduleList.Find(scope, query).Records.Select(r => r.Description));
                query.SystFilters = new[] { new rrFilterConditionSql("Description", rrFilterComparisionOperator.Like, "ning") };
                query.MaxRecords = 1;
                // Like "ning" matches Morning and Evening; sorting by Description with one record
                // per page puts Evening first.
                query.SortOrder = new[] { "Description" };
                Assert.Equal(new[] { "Evening" }, doScheduleList.Find(scope, query).Records.Select(r => r.Description));

                query = new rrTableQuery(doSchedule.TABLE_NAME, "ID", "Description");
                // The where text refers to the table as A. Increments 15 and 30 are below 60, so
                // the IDs of Morning and Midday come back in that order.
                Assert.Equal(new[] { a, b }, doScheduleList.GetIndexes(scope, query, "A.Increment < @i", new SqlParamValue("@i", 60)));
                // Only the 60-minute Evening row has an increment above 30.
                Assert.Equal(new[] { ScheduleIncrement.Hours1 }, doScheduleList.Select(scope, query, "A.Increment > @i", new SqlParamValue("@i", 30))
                    .Select(r => r.Increment));
            }
        }

        [Fact]
        public void TableBuildHasScheduleColumns()
        {
            // Build gives the grid description without touching the database, and Description is
            // the only column listed.
            rrTable t = tsScheduleBase.Build();
            Assert.Equal(new[] { "Schedule", "Schedules", "ID", "HQID" }, new[] { t.Name, t.Caption, t.Key, t.Code });
            Assert.Equal(new[] { "Description" }, t.Columns.Select(c => c.Name));
        }
    }
}
