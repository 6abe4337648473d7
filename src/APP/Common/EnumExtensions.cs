using System;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Text forms of enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The member name of value, such as "Minutes15".
        /// </summary>
        public static string EnumToText(this Enum value)
        {
            return value.ToString();
        }
    }
}
