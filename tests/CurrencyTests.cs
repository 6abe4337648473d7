/*
 * Exercises the currency data objects: reads of single records, inserts, updates and deletes
 * through an update batch, paged and filtered list queries, and the grid table description. Rows
 * are inserted straight into the Currency table with Add and then read through a scope of the
 * shared Database fixture. Several tests clear the table first, so their list counts and order
 * depend only on their own rows. The conversion rate checked throughout is derived as the
 * reciprocal of the stored exchange rate, and both rates also have text forms.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.RMS.DB.Tests
{
    public class CurrencyTests : IClassFixture<Database>
    {
        private readonly Database db;

        public CurrencyTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Inserts a currency whose description equals its code, with locale 1033 and HQID 2, and
        /// returns the new row's ID as Insert gives it.
        /// </summary>
        private int Add(string code, double rate)
        {
            return db.Insert("INSERT INTO Currency (Code, Description, ExchangeRate, LocaleID, HQID) VALUES (@c, @c, @r, 1033, 2)", "@c", code, "@r", rate);
        }

        /// <summary>
        /// Builds a list query over the currency table, keyed on ID with Code as the code column.
        /// The tests pass 0 where they expect every matching row on one page.
        /// </summary>
        private static rrTableQuery Query(int max)
        {
            return new rrTableQuery(doCurrencies.TABLE_NAME, "ID", "Code") { MaxRecords = max };
        }

        [Fact]
        public void GetReadsRatesAndTheirTexts()
        {
            // A zero rate is included so the reciprocal has an edge case; the test expects both
            // rates and both texts to be 0.
            int eur = Add("EUR", 0.25), gbp = Add("GBP", 0.3), zero = Add("ZZZ", 0);
            using (var scope = db.Scope())
            {
                var o = new doCurrencies();
                dorCurrencies d = o.Get(scope, eur);
                // For EUR, the rate 0.25 gives a conversion rate of 1 / 0.25 = 4, whose text is
                // "4" with no trailing decimals.
                Assert.Equal(new object[] { eur, 2, "EUR", "EUR", 1033, 0.25, "0.25", 4.0, "4" },
                    new object[] { d.ID, d.HQID, d.Code, d.Description, d.LocaleID, d.ExchangeRate, d.ExchangeRateStr, d.ConversionRate, d.ConversionRateStr });
                d = o.Get(scope, gbp);
                // 1 / 0.3 = 3.333... is expected rounded to ten decimal places, both as a number
                // and as text.
                Assert.Equal(new object[] { "0.3", 3.3333333333, "3.3333333333" }, new object[] { d.ExchangeRateStr, d.ConversionRate, d.ConversionRateStr });
                // A culture with a decimal comma gets the same rate.
                CultureInfo culture = CultureInfo.CurrentCulture;
                try
                {
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    Assert.Equal(3.3333333333, o.Get(scope, gbp).ConversionRate);
                }
                finally
                {
                    // Restoring the culture in finally keeps the German culture from leaking into
                    // later code on this thread when the assertion fails.
                    CultureInfo.CurrentCulture = culture;
                }
                d = o.Get(scope, zero);
                Assert.Equal(new object[] { 0.0, "0", 0.0, "0" }, new object[] { d.ExchangeRate, d.ExchangeRateStr, d.ConversionRate, d.ConversionRateStr });
                // An ID with no row returns null instead of throwing.
                Assert.Null(o.Get(scope, zero + 100));
                // Builds an update record from the underlying record of a read. It is expected to
                // carry every field, including the derived conversion rate.
                var upd = new recCurrenciesUpdate(o.Get(scope, eur).GetRecord());
                Assert.Equal(new object[] { eur, 2, 0.25, "EUR", "EUR", 1033, 4.0 },
                    new object[] { upd.ID, upd.HQID, upd.ExchangeRate, upd.Description, upd.Code, upd.LocaleID, upd.ConversionRate });
            }
        }

        [Fact]
        public void UpdateInsertsChangesAndDeleteRemoves()
        {
            using (var scope = db.Scope())
            {
                var o = new doCurrencies();
                int before = doCurrencies.Count(scope);
                // A record marked New is inserted by Update. Afterwards its state is Unchanged and
                // its ID is filled in, which the following Get relies on.
                var d = new dorCurrencies { Code = "USD", Description = "Dollar", ExchangeRate = 1.5, LocaleID = 1033, HQID = 4, RecState = DataRecState.New };
                o.Update(scope, new doaCurrencies(d));
                Assert.Equal(DataRecState.Unchanged, d.RecState);
                Assert.Equal(before + 1, doCurrencies.Count(scope));
                dorCurrencies read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "USD", "Dollar", 1.5, 1033, 4 }, new object[] { read.Code, read.Description, read.ExchangeRate, read.LocaleID, read.HQID });

                read.Code = "USN";
                read.ExchangeRate = 2;
                // The record is marked Modified so Update writes it. The new exchange rate of 2
                // then gives a conversion text of 1 / 2 = "0.5".
                read.RecState = DataRecState.Modified;
                o.Update(scope, new doaCurrencies(read));
                read = o.Get(scope, d.ID);
                Assert.Equal(new object[] { "USN", 2.0, "0.5" }, new object[] { read.Code, read.ExchangeRate, read.ConversionRateStr });

                o.Delete(scope, read);
                Assert.Null(o.Get(scope, d.ID));
                Assert.Equal(before, doCurrencies.Count(scope));
                // Deleting the same record a second time finds no row and is expected to raise
                // DBConcurrencyException rather than pass silently.
                Assert.Throws<DBConcurrencyException>(() => o.Delete(scope, read));
                // A record in its default state and a Deleted record that was never stored are
                // both expected to leave the row count unchanged.
                o.Update(scope, new doaCurrencies(new dorCurrencies { Code = "NOP" }));
                o.Update(scope, new doaCurrencies(new dorCurrencies { Code = "DEL", RecState = DataRecState.Deleted }));
                Assert.Equal(before, doCurrencies.Count(scope));
            }
        }

        [Fact]
        public void ListGetPagesByCodeStartOrReadsOne()
        {
            db.Execute("DELETE FROM Currency");
            Add("UAH", 40);
            int b = Add("USD", 1);
            Add("UYU", 2);
            Add("EUR", 0.5);
            using (var scope = db.Scope())
            {
                // Page 0 of size 2 over codes starting with "U": the three matches UAH, USD and
                // UYU give RecordCount 3 and PageCount 2, and EUR is left out. UAH's rate of 40
                // gives a conversion rate of 1 / 40 = 0.025.
                dolRecord<dorCurrenciesBase> page = doCurrenciesList.Get(scope, Query(2), 0, "U");
                Assert.Equal(new[] { "UAH", "USD" }, page.Records.Select(r => r.Code));
                Assert.Equal(new[] { 2, 3 }, new[] { page.PageCount, page.RecordCount });
                Assert.Equal(0.025, page.Records[0].ConversionRate);
                // A nonzero ID reads only that record, and the page and record counts are then 0.
                page = doCurrenciesList.Get(scope, Query(2), b, null);
                Assert.Equal(new object[] { "USD", 0, 0 }, new object[] { page.Records.Single().Code, page.PageCount, page.RecordCount });
                // A null query yields null.
                Assert.Null(doCurrenciesList.Get(scope, null, 0, null));
            }
        }

        [Fact]
        public void ListGetIndexesAndSelectApplyTheFilter()
        {
            db.Execute("DELETE FROM Currency");
            int a = Add("AUD", 1.6);
            Add("BRL", 0.2);
            int c = Add("CLP", 900);
            using (var scope = db.Scope())
            {
                // GetIndexes returns the IDs of the rows that meet a SQL condition on alias A with
                // a bound parameter. AUD (1.6) and CLP (900) meet >= 1; BRL (0.2) does not.
                Assert.Equal(new[] { a, c }, doCurrenciesList.GetIndexes(scope, Query(0), "A.ExchangeRate >= @r", new SqlParamValue("@r", 1.0)));
                // Select takes the same kind of condition. BRL's rate of 0.2 gives a conversion
                // rate of 1 / 0.2 = 5.
                Assert.Equal(5.0, doCurrenciesList.Select(scope, Query(0), "A.Code = @c", new SqlParamValue("@c", "BRL")).Single().ConversionRate);
            }
        }

        [Fact]
        public void ListFindFiltersByLikeAndCaps()
        {
            db.Execute("DELETE FROM Currency");
            Add("CAD", 1.3);
            Add("CHF", 0.9);
            Add("XCD", 2.7);
            using (var scope = db.Scope())
            {
                var q = Query(0);
                // StartWith "C" matches CAD and CHF but not XCD.
                q.SystFilters = new[] { new rrFilterConditionSql("Code", rrFilterComparisionOperator.StartWith, "C") };
                Assert.Equal(new[] { "CAD", "CHF" }, doCurrenciesList.Find(scope, q).Records.Select(r => r.Code));
                // Contains "CD" matches only XCD. The test expects the extra condition on the
                // column "Nothing" to leave XCD in the result.
                q.SystFilters = new[] { new rrFilterConditionSql("Code", rrFilterComparisionOperator.Contains, "CD"),
                    new rrFilterConditionSql("Nothing", rrFilterComparisionOperator.Contains, "x") };
                Assert.Equal(new[] { "XCD" }, doCurrenciesList.Find(scope, q).Records.Select(r => r.Code));
                q.SystFilters = new[] { new rrFilterConditionSql("Description", rrFilterComparisionOperator.Ending, "D") };
                // Descriptions equal codes, so Ending "D" matches CAD and XCD. With one record per
                // page and Code sorted descending, only XCD comes back.
                q.MaxRecords = 1;
                q.SortOrder = new[] { "Code DESC" };
                Assert.Equal(new[] { "XCD" }, doCurrenciesList.Find(scope, q).Records.Select(r => r.Code));
                Assert.Equal(3, doCurrenciesList.Find(scope, Query(0)).Records.Length);
                // The conversion rate is computed, not stored: 1 / 2.7 = 0.370...
                q = Query(0);
                q.SystFilters = new[] { new rrFilterConditionSql("ConversionRate", rrFilterComparisionOperator.StartWith, "0.37") };
                Assert.Equal(new[] { "XCD" }, doCurrenciesList.Find(scope, q).Records.Select(r => r.Code));
                // Find requires a query and throws ArgumentNullException on null, while list Get
                // returns null for a null query.
                Assert.Throws<ArgumentNullException>(() => doCurrenciesList.Find(scope, null));
            }
        }

        [Fact]
        public void TableBuildHasCurrencyColumns()
        {
            // The grid is expected to be named Currency, captioned Currencies and keyed on ID,
            // with only the Description and Code columns, in that order.
            rrTable t = tsCurrenciesBase.Build();
            Assert.Equal(new[] { "Currency", "Currencies", "ID" }, new[] { t.Name, t.Caption, t.Key });
            Assert.Equal(new[] { "Description", "Code" }, t.Columns.Select(c => c.Name));
        }
    }
}
