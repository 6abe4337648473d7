/*
 * Supplies fixed English text for the Card Tokens list: its title and one caption per column, each
 * returned as a string literal by a getter.
 */
namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Card Tokens list.
    /// </summary>
    public static class rhTokenList
    {
        public static string TableName { get { return "Card Tokens"; } }

        public static class Field
        {
            public static string Store { get { return "Store"; } }
            public static string Terminal { get { return "Terminal"; } }
            public static string TranDate { get { return "Transaction Date"; } }
            public static string CardNumber { get { return "Card Number"; } }
            /// <summary>
            /// Captions here do not follow the property names: SecureCardData shows as Token and,
            /// further down, ProfileID shows as Processor.
            /// </summary>
            public static string SecureCardData { get { return "Token"; } }
            public static string CardTypeId { get { return "Card Type"; } }
            public static string AccountNumber { get { return "Account Number"; } }
            public static string ProfileID { get { return "Processor"; } }
        }
    }
}
