/*
 * Supplies fixed English text for the Cashiers list: a title and one caption per column, each
 * returned by a getter as a string literal. The Field names mostly match the members of ICashier.
 * There is no caption here for ID, HQID or TaskpadName, while POSCode and StoreManagerCode have
 * captions but no ICashier member.
 */
namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Cashiers list.
    /// </summary>
    public static class rhCashiers
    {
        public static string TableName { get { return "Cashiers"; } }

        public static class Field
        {
            public static string LastUpdated { get { return "Last Updated"; } }
            public static string Number { get { return "Number"; } }
            public static string StoreID { get { return "Store ID"; } }
            public static string Name { get { return "Name"; } }
            public static string Password { get { return "Password"; } }
            public static string FloorLimit { get { return "Floor Limit"; } }
            public static string ReturnLimit { get { return "Return Limit"; } }
            /// <summary>
            /// The caption drops the word Number that the property name carries.
            /// </summary>
            public static string CashDrawerNumber { get { return "Cash Drawer"; } }
            public static string SecurityLevel { get { return "Security Level"; } }
            public static string Privileges { get { return "Privileges"; } }
            public static string EmailAddress { get { return "E-mail"; } }
            public static string FailedLogonAttempts { get { return "Failed Logon Attempts"; } }
            public static string MaxOverShortAmount { get { return "Max Over/Short Amount"; } }
            public static string MaxOverShortPercent { get { return "Max Over/Short Percent"; } }
            public static string OverShortLimitType { get { return "Over/Short Limit Type"; } }
            public static string Telephone { get { return "Telephone"; } }
            public static string PasswordChangedDate { get { return "Password Changed"; } }
            /// <summary>
            /// Worded as the action the flag asks for rather than as the flag's name.
            /// </summary>
            public static string PasswordResetFlag { get { return "Reset Password"; } }
            public static string Inactive { get { return "Inactive"; } }
            public static string POSTaskpad { get { return "POS Taskpad"; } }
            public static string POSCode { get { return "POS Role"; } }
            public static string StoreManagerCode { get { return "Manager Role"; } }
        }
    }
}
