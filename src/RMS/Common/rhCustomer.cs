/*
 * Supplies fixed English text for the Customers list: its title and captions for the four account
 * columns, each a getter returning a string literal, so a caption can only change here.
 */
namespace MELDADEX.RMS.Common
{
    /// <summary>
    /// Title and column captions of the Customers list.
    /// </summary>
    public static class rhCustomer
    {
        public static string TableName { get { return "Customers"; } }

        public static class Field
        {
            public static string AccountNumber { get { return "Account Number"; } }
            public static string CreditLimit { get { return "Credit Limit"; } }
            public static string AccountBalance { get { return "Account Balance"; } }
            public static string AccountType { get { return "Account Type"; } }
        }
    }
}
