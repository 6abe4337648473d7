/*
 * Serializable record base for the Cashiers table that holds a cashier's identity, limits, roles
 * and logon state. Its constructor defaults StoreID to the store in the current ApplicationSession
 * configuration. The string properties with backing fields start as empty strings and pass each
 * assigned value through the inherited NotNullText.
 */
using System;
using MELDADEX.APP.DB;
using MELDADEX.APP.Common;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class dorCashiersBase : dorBase
    {
        public dorCashiersBase()
        {
            // Every new instance starts tied to the running session's store; callers loading
            // another store's cashier must overwrite StoreID.
            this.StoreID = MELDADEX.APP.Core.Shared.ApplicationSession.Configuration.StoreID;
        }
        public int HQID { get; set; }
        public int AutoID { get; set; }
        public DateTime LastUpdated { get; set; }
        /// <summary>
        /// Fields like this start as String.Empty, so an unset instance reads empty rather than
        /// null.
        /// </summary>
        private string _Number = String.Empty;
        public string Number
        {
            get { return _Number; }
            set { _Number = NotNullText(value); }
        }
        public int StoreID { get; set; }
        private string _Name = String.Empty;
        public string Name
        {
            get { return _Name; }
            set { _Name = NotNullText(value); }
        }
        private string _Password = String.Empty;
        public string Password
        {
            get { return _Password; }
            set { _Password = NotNullText(value); }
        }
         
        public decimal FloorLimit { get; set; }
        public decimal ReturnLimit { get; set; }
        public DrawerNumber CashDrawerNumber { get; set; }
        public int SecurityLevel { get; set; }
        public int Privileges { get; set; }
        private string _EmailAddress = String.Empty;
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { _EmailAddress = NotNullText(value); }
        }
        public int FailedLogonAttempts { get; set; }
        public decimal MaxOverShortAmount { get; set; }
        public decimal MaxOverShortPercent { get; set; }
        public int OverShortLimitType { get; set; }
        public int LoginRoleID { get; set; }
        public int POSRoleID { get; set; }
        public int StoreManagerID { get; set; }
        /// <summary>
        /// POSCode and StoreManagerCode are plain auto-properties without the NotNullText setter,
        /// so they start as null.
        /// </summary>
        public string POSCode { get; set; }
        public string StoreManagerCode { get; set; }
        private string _Telephone = String.Empty;
        public string Telephone
        {
            get { return _Telephone; }
            set { _Telephone = NotNullText(value); }
        }
        public DateTime? PasswordChangedDate { get; set; }
        public bool PasswordResetFlag { get; set; }
        public bool Inactive { get; set; }
        public int POSTaskpad { get; set; }
        /// <summary>
        /// Declared as a public field, not a property, though it also starts empty.
        /// </summary>
        public string TaskpadName = String.Empty;
    }
}
