/*
 * Extends dorCashiersBase with a conversion that copies the cashier's values into a new
 * recCashiers object.
 */
using System;

namespace MELDADEX.RMS.DB
{
    [Serializable()]
    public class dorCashiers : dorCashiersBase
    {
        /// <summary>
        /// Each call builds a new record, and every property comes from this object except
        /// LastUpdated.
        /// </summary>
        public recCashiers GetRecord()
        {
            // LastUpdated takes the local clock at call time instead of this object's value, so
            // records from two calls may carry different timestamps; any recCashiers property not
            // listed here keeps its default value.
            return new recCashiers()
            {
                ID = this.ID,
                HQID = this.HQID,
                LastUpdated = DateTime.Now,
                Number = this.Number,
                StoreID = this.StoreID,
                Name = this.Name,
                Password = this.Password,
                FloorLimit = this.FloorLimit,
                ReturnLimit = this.ReturnLimit,
                CashDrawerNumber = this.CashDrawerNumber,
                SecurityLevel = this.SecurityLevel,
                Privileges = this.Privileges,
                EmailAddress = this.EmailAddress,
                FailedLogonAttempts = this.FailedLogonAttempts,
                MaxOverShortAmount = this.MaxOverShortAmount,
                MaxOverShortPercent = this.MaxOverShortPercent,
                OverShortLimitType = this.OverShortLimitType,
                Telephone = this.Telephone,
                PasswordChangedDate = this.PasswordChangedDate,
                PasswordResetFlag = this.PasswordResetFlag,
                Inactive = this.Inactive,
                POSTaskpad = this.POSTaskpad,
                TaskpadName = this.TaskpadName
            };
        }
    }
}
