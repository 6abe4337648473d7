// Stand-in for Microsoft SQL Server, used only to run and test the library here (it is not SQL Server).
using System;
using System.Data.SqlTypes;
using System.Globalization;

namespace SqlServerStandIn
{
    /// <summary>
    /// Datetimes are stored as sortable text "yyyy-MM-dd HH:mm:ss.fff", always on SQL Server's 1/300 s grid
    /// (rounded exactly as SqlClient's SqlDateTime does), so a value read back and sent again compares equal.
    /// </summary>
    internal static class DateTimeText
    {
        private const string Format = "yyyy-MM-dd HH:mm:ss.fff";
        public static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        public static DateTime Round(DateTime value)
        {
            try
            {
                return new SqlDateTime(value).Value;
            }
            catch (SqlTypeException)
            {
                throw new TsqlException(242, "The conversion of a nvarchar data type to a datetime data type resulted in an out-of-range value.");
            }
        }

        public static string ToText(DateTime value) => Round(value).ToString(Format, CultureInfo.InvariantCulture);

        public static string Now() => ToText(DateTime.Now);

        /// <summary>True for text in the stored form (the stand-in's way to tell datetimes from other text).</summary>
        public static bool IsCanonical(string s)
        {
            if (s == null || s.Length != 23) return false;
            for (int i = 0; i < 23; i++)
            {
                char c = s[i];
                bool ok = i == 4 || i == 7 ? c == '-' : i == 10 ? c == ' ' : i == 13 || i == 16 ? c == ':' : i == 19 ? c == '.' : c >= '0' && c <= '9';
                if (!ok) return false;
            }
            return true;
        }

        public static bool TryParse(string s, out DateTime value)
        {
            s = s.Trim();
            if (DateTime.TryParseExact(s, new[] { Format, "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out value))
            {
                value = Round(value);
                return true;
            }
            return false;
        }

        /// <summary>A stored datetime as SQL Server turns it into text by default (style 0): "Jan  1 2024  9:05AM".</summary>
        public static string ToDefaultStyle(string canonical)
        {
            DateTime d = DateTime.ParseExact(canonical, Format, CultureInfo.InvariantCulture);
            int hour = d.Hour % 12 == 0 ? 12 : d.Hour % 12;
            return d.ToString("MMM", CultureInfo.InvariantCulture) + " " + d.Day.ToString(CultureInfo.InvariantCulture).PadLeft(2) + " " + d.Year
                + " " + hour.ToString(CultureInfo.InvariantCulture).PadLeft(2) + ":" + d.ToString("mm", CultureInfo.InvariantCulture) + (d.Hour < 12 ? "AM" : "PM");
        }

        public static DateTime FromDays(double days) => Round(BaseDate.AddDays(days));
    }
}
