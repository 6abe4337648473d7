// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// SQLite functions that give T-SQL operators and built-ins their SQL Server meaning: '+' that concatenates
    /// text and adds days to datetimes, GETDATE(), DATEDIFF/DATEADD/DATEPART, CAST/CONVERT and column assignment
    /// conversions, rowversion values, NEWID().
    /// </summary>
    internal static class TsqlFunctions
    {
        private static readonly ConcurrentDictionary<string, SqlType> Types = new ConcurrentDictionary<string, SqlType>();

        public static void Register(SqliteConnection c, Catalog catalog)
        {
            // A SQL Server error raised inside a function is kept on the catalog: SQLite only passes its text on.
            object Guard(Func<object> f)
            {
                try { return f(); }
                catch (TsqlException e) { catalog.PendingError = e; throw; }
            }
            c.CreateFunction("tsql_getdate", () => DateTimeText.Now(), false);
            c.CreateFunction("tsql_getutcdate", () => DateTimeText.ToText(DateTime.UtcNow), false);
            c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
            c.CreateFunction("tsql_rowversion", () => catalog.NextRowVersion(), false);
            c.CreateFunction<object, object, object>("tsql_add", (a, b) => Guard(() => Add(a, b, 1)), true);
            c.CreateFunction<object, object, object>("tsql_sub", (a, b) => Guard(() => Add(a, b, -1)), true);
            c.CreateFunction<object, object, object>("tsql_div", (a, b) => Guard(() => Divide(a, b, false)), true);
            c.CreateFunction<object, object, object>("tsql_mod", (a, b) => Guard(() => Divide(a, b, true)), true);
            c.CreateFunction<string, object, object, object>("tsql_datediff", (p, a, b) => Guard(() => DateDiff(p, a, b)), true);
            c.CreateFunction<string, object, object, object>("tsql_dateadd", (p, n, d) => Guard(() => DateAdd(p, n, d)), true);
            c.CreateFunction<string, object, object>("tsql_datepart", (p, d) => Guard(() => DatePart(p, d)), true);
            c.CreateFunction<object, object>("tsql_liketext", v => v is string s && DateTimeText.IsCanonical(s) ? DateTimeText.ToDefaultStyle(s) : v, true);
            c.CreateFunction<string, object, long, object>("tsql_convert", (t, v, assign) => Guard(() =>
                SqlConvert.ToSqlite(v, Types.GetOrAdd(t, SqlType.FromDeclaration), assign != 0)), true);
        }

        private static bool IsNull(object v) => v == null || v is DBNull;

        private static object Number(object v)
        {
            if (v is string s)
            {
                if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
                // A text that parses as a fraction, such as '1.5', becomes a double here, where
                // SQL Server converts text to int against an int operand and fails with error 245.
                if (double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
                throw new TsqlException(245, "Conversion failed when converting the nvarchar value '" + s + "' to data type int.");
            }
            if (v is byte[]) throw new TsqlException(402, "The data types varbinary and int are incompatible in the add operator.");
            return v;
        }

        /// <summary>'+' (sign 1) and '-' (sign -1) with SQL Server's type rules.</summary>
        private static object Add(object a, object b, int sign)
        {
            if (IsNull(a) || IsNull(b)) return null;
            if (sign > 0 && a is string sa && b is string sb) return sa + sb;
            if (sign > 0 && a is byte[] ba && b is byte[] bb)
            {
                byte[] r = new byte[ba.Length + bb.Length];
                ba.CopyTo(r, 0);
                bb.CopyTo(r, ba.Length);
                return r;
            }
            bool aDate = a is string ta && DateTimeText.IsCanonical(ta), bDate = b is string tb && DateTimeText.IsCanonical(tb);
            if (aDate && bDate && sign < 0)
                return DateTimeText.ToText(DateTimeText.BaseDate + (SqlConvert.ToDateTime(a) - SqlConvert.ToDateTime(b)));
            if (aDate && !(b is string))
                return DateTimeText.ToText(SqlConvert.ToDateTime(a).AddDays(sign * Convert.ToDouble(b, CultureInfo.InvariantCulture)));
            if (bDate && !(a is string) && sign > 0)
                return DateTimeText.ToText(SqlConvert.ToDateTime(b).AddDays(Convert.ToDouble(a, CultureInfo.InvariantCulture)));
            a = Number(a);
            b = Number(b);
            if (a is long la && b is long lb)
            {
                // Only the bigint range raises the overflow error here, so 2147483647 + 1 on int
                // operands gives 2147483648, where SQL Server fails with an int overflow.
                try { return checked(la + sign * lb); }
                catch (OverflowException) { throw new TsqlException(8115, "Arithmetic overflow error converting expression to data type bigint."); }
            }
            // Every other mix is added as double, so decimal and money operands lose the exact
            // arithmetic SQL Server keeps for them.
            return Convert.ToDouble(a, CultureInfo.InvariantCulture) + sign * Convert.ToDouble(b, CultureInfo.InvariantCulture);
        }

        private static object Divide(object a, object b, bool modulo)
        {
            if (IsNull(a) || IsNull(b)) return null;
            a = Number(a);
            b = Number(b);
            if (Convert.ToDouble(b, CultureInfo.InvariantCulture) == 0)
                throw new TsqlException(8134, "Divide by zero error encountered.");
            if (a is long la && b is long lb) return modulo ? la % lb : la / lb;
            double da = Convert.ToDouble(a, CultureInfo.InvariantCulture), db = Convert.ToDouble(b, CultureInfo.InvariantCulture);
            // Math.IEEERemainder rounds the quotient, so 5.0 % 3.0 gives -1 here, while SQL Server
            // truncates and gives 2.
            return modulo ? Math.IEEERemainder(da, db) : da / db;
        }

        /// <summary>A DATEDIFF/DATEADD/DATEPART unit in its long form, or error 155.</summary>
        public static string DatePartName(string part, string function)
        {
            switch (part.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "quarter": case "qq": case "q": return "quarter";
                case "month": case "mm": case "m": return "month";
                case "dayofyear": case "dy": case "y": return "dayofyear";
                case "day": case "dd": case "d": return "day";
                case "week": case "wk": case "ww": return "week";
                case "weekday": case "dw": case "w": return "weekday";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                case "millisecond": case "ms": return "millisecond";
                default: throw new TsqlException(155, "'" + part + "' is not a recognized " + function + " option.");
            }
        }

        private static long Ticks(string part)
        {
            switch (part)
            {
                case "hour": return TimeSpan.TicksPerHour;
                case "minute": return TimeSpan.TicksPerMinute;
                case "second": return TimeSpan.TicksPerSecond;
                default: return TimeSpan.TicksPerMillisecond;
            }
        }

        private static readonly DateTime Sunday = new DateTime(1899, 12, 31);

        /// <summary>DATEDIFF counts the unit boundaries crossed between a and b.</summary>
        private static object DateDiff(string part, object a, object b)
        {
            if (IsNull(a) || IsNull(b)) return null;
            DateTime x = SqlConvert.ToDateTime(a), y = SqlConvert.ToDateTime(b);
            long diff;
            switch (part)
            {
                case "year": diff = y.Year - x.Year; break;
                case "quarter": diff = (y.Year * 4 + (y.Month - 1) / 3) - (x.Year * 4 + (x.Month - 1) / 3); break;
                case "month": diff = (y.Year * 12 + y.Month) - (x.Year * 12 + x.Month); break;
                case "week": diff = (long)Math.Floor((y.Date - Sunday).Days / 7.0) - (long)Math.Floor((x.Date - Sunday).Days / 7.0); break;
                case "day": case "dayofyear": case "weekday": diff = (y.Date - x.Date).Days; break;
                default: diff = y.Ticks / Ticks(part) - x.Ticks / Ticks(part); break;
            }
            if (diff > int.MaxValue || diff < int.MinValue)
                throw new TsqlException(535, "The datediff function resulted in an overflow. The number of dateparts separating two date/time instances is too large. Try to use datediff with a less precise datepart.");
            return diff;
        }

        private static object DateAdd(string part, object n, object d)
        {
            if (IsNull(n) || IsNull(d)) return null;
            DateTime x = SqlConvert.ToDateTime(d);
            int k = (int)Math.Truncate(Convert.ToDouble(Number(n), CultureInfo.InvariantCulture));
            switch (part)
            {
                case "year": x = x.AddYears(k); break;
                case "quarter": x = x.AddMonths(3 * k); break;
                case "month": x = x.AddMonths(k); break;
                case "week": x = x.AddDays(7 * k); break;
                case "day": case "dayofyear": case "weekday": x = x.AddDays(k); break;
                default: x = x.AddTicks(k * Ticks(part)); break;
            }
            return DateTimeText.ToText(x);
        }

        private static object DatePart(string part, object d)
        {
            if (IsNull(d)) return null;
            DateTime x = SqlConvert.ToDateTime(d);
            switch (part)
            {
                case "year": return (long)x.Year;
                case "quarter": return (long)((x.Month - 1) / 3 + 1);
                case "month": return (long)x.Month;
                case "dayofyear": return (long)x.DayOfYear;
                case "day": return (long)x.Day;
                // Week and weekday assume Sunday as the first day of the week, where SQL Server
                // follows the session's SET DATEFIRST setting.
                case "week": return (long)((x.DayOfYear + (int)new DateTime(x.Year, 1, 1).DayOfWeek - 1) / 7 + 1);
                case "weekday": return (long)x.DayOfWeek + 1;
                case "hour": return (long)x.Hour;
                case "minute": return (long)x.Minute;
                case "second": return (long)x.Second;
                default: return (long)x.Millisecond;
            }
        }
    }
}
