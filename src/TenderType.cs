namespace MELDADEX.RMS.DB
{
    /// <summary>
    /// Defines all tender types.
    /// </summary>
    public enum TenderType
    {
        /// <summary>
        /// Unknown is -1, so Other becomes 0 and Cash through Account take 1 to 5.
        /// </summary>
        Unknown = -1,
        Other,
        Cash,
        Check,
        CreditCard,
        Account,
        /// <summary>
        /// This corresponds with the Food Stamp payment type.
        /// </summary>
        FoodStamp = 6,
        /// <summary>
        /// This corresponds with the EC Cash Card payment type.
        /// </summary>
        ECCashCard = 7,
        /// <summary>
        /// This corresponds with the Gift Certificate payment type.
        /// </summary>
        Voucher = 8,
        DebitCard = 9
    }
}
