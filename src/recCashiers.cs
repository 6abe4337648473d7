/*
 * Serializable implementation of ICashier with plain auto-properties, carrying cashier fields
 * between layers. Unlike the record base it has no defaults, so its strings start null and StoreID
 * starts at zero.
 */
using MELDADEX.APP.Core.Shared.Contracts;
using System;

namespace MELDADEX.RMS.DB
{
    [Serializable]
    public class recCashiers : ICashier
    {
        public int ID { get; set; }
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
        public int POSTaskpad { get; set; }
        public string TaskpadName { get; set; }
        /// <summary>
        /// SyncGuid appears in this class but not in the update record built from an ICashier.
        /// </summary>
        public Guid SyncGuid { get; set; }

    }

}
