/*
 * Serializable cashier record for updates, built either empty or by copying from any ICashier. ID
 * can only be set by the constructor, so its identity stays fixed once built.
 */
using System;
using MELDADEX.APP.Core.Shared.Contracts;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class recCashiersUpdate
    {
        /// <summary>
        /// Read-only: the parameterless constructor leaves it at 0, and only the copying
        /// constructor assigns a real ID.
        /// </summary>
        public int ID
        {
            get { return _id; }
        }
        private int _id;
        public int HQID { get; set; }
        public DateTime LastUpdated { get; set; }
        public string Number { get; set; }
        public int StoreID { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public decimal FloorLimit { get; set; }
        public decimal ReturnLimit { get; set; }
        public DrawerNumber CashDrawerNumber { get; set; }
        public int SecurityLevel { get; set; }
        public int Privileges { get; set; }
        public string EmailAddress { get; set; }
        public int FailedLogonAttempts { get; set; }
        public decimal MaxOverShortAmount { get; set; }
        public decimal MaxOverShortPercent { get; set; }
        public int OverShortLimitType { get; set; }
        public string Telephone { get; set; }
        public DateTime? PasswordChangedDate { get; set; }
        public bool PasswordResetFlag { get; set; }
        public bool Inactive { get; set; }
        /// <summary>
        /// POSCode and StoreManagerCode exist here but the copying constructor never assigns them,
        /// so they stay null unless set afterward.
        /// </summary>
        public string POSCode { get; set; }
        public string StoreManagerCode { get; set; }
        public int POSTaskpad { get; set; }
        public string TaskpadName { get; set; }
        public recCashiersUpdate()
        {
            _id = 0;
        }
        /// <summary>
        /// Copies every other member from rec, including the password and logon counters; a null
        /// rec throws a NullReferenceException on the first read. SyncGuid is not carried over.
        /// </summary>
        public recCashiersUpdate(ICashier rec)
        {
            this._id = rec.ID;
            this.HQID = rec.HQID;
            this.LastUpdated = rec.LastUpdated;
            this.Number = rec.Number;
            this.StoreID = rec.StoreID;
            this.Name = rec.Name;
            this.Password = rec.Password;
            this.FloorLimit = rec.FloorLimit;
            this.ReturnLimit = rec.ReturnLimit;
            this.CashDrawerNumber = rec.CashDrawerNumber;
            this.SecurityLevel = rec.SecurityLevel;
            this.Privileges = rec.Privileges;
            this.EmailAddress = rec.EmailAddress;
            this.FailedLogonAttempts = rec.FailedLogonAttempts;
            this.MaxOverShortAmount = rec.MaxOverShortAmount;
            this.MaxOverShortPercent = rec.MaxOverShortPercent;
            this.OverShortLimitType = rec.OverShortLimitType;
            this.Telephone = rec.Telephone;
            this.PasswordChangedDate = rec.PasswordChangedDate;
            this.PasswordResetFlag = rec.PasswordResetFlag;
            this.Inactive = rec.Inactive;
            this.POSTaskpad = rec.POSTaskpad;
            this.TaskpadName = rec.TaskpadName;
        }
    }

}
