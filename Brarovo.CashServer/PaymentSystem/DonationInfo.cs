/*
 * Pairs a tip type with the account it goes to; the public constructor rejects a null for either.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Сведения о чаевых: тип чаевых и счет.
    /// </summary>
    public sealed class DonationInfo : IDonationInfo
    {
        private DonationInfo() // для корректной десериализации
        {
        }
        
        public DonationInfo(IDonationType donationType, IAccount account)
        {
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            if (account == null)
                throw new ArgumentNullException(nameof(account));
            
            DonationType = donationType;
            Account = account;
        }
        
        /// <summary>
        /// Init-only, so once the object is built the pair cannot be changed.
        /// </summary>
        [DefaultType(typeof(DonationType))]
        public IDonationType DonationType { get; init; }
        [DefaultType(typeof(Data.Account))]
        public IAccount Account { get; init; }
    }
}
