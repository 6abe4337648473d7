/*
 * Describes a cashier through getters only, so code handed an ICashier can read it but not change
 * it through this type; the captions in rhCashiers line up with most of these members.
 */
using System;

namespace MELDADEX.APP.Core.Shared.Contracts
{
    /// <summary>
    /// A cashier as the application passes it around.
    /// </summary>
    public interface ICashier
    {
        int ID { get; }
        int HQID { get; }
        DateTime LastUpdated { get; }
        string Number { get; }
        int StoreID { get; }
        string Name { get; }
        string Password { get; }
        decimal FloorLimit { get; }
        decimal ReturnLimit { get; }
        DrawerNumber CashDrawerNumber { get; }
        int SecurityLevel { get; }
        int Privileges { get; }
        string EmailAddress { get; }
        int FailedLogonAttempts { get; }
        decimal MaxOverShortAmount { get; }
        decimal MaxOverShortPercent { get; }
        int OverShortLimitType { get; }
        string Telephone { get; }
        /// <summary>
        /// The only nullable member, since a cashier can have no password-change date.
        /// </summary>
        DateTime? PasswordChangedDate { get; }
        bool PasswordResetFlag { get; }
        bool Inactive { get; }
        int POSTaskpad { get; }
        string TaskpadName { get; }
    }
}
