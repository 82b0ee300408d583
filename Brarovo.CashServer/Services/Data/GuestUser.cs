/*
 * Restaurant guest built from a required authentication card and an optional discount card, both
 * exposed through read-only properties.
 */
using System;
using Brarovo.CashServer.Services.Data.CardParsers;


namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Гость ресторана
    /// </summary>
    public sealed class GuestUser : IGuestUser
    {
        private readonly IGuestAuthCardInfo authCardInfo;
        private readonly IDiscountCardInfo discountCardInfo;
        
        /// <summary>
        /// Throws ArgumentNullException when authCardInfo is null. DiscountCardInfo is stored as
        /// given, so it returns null for a guest without a discount card.
        /// </summary>
        public GuestUser(IGuestAuthCardInfo authCardInfo, IDiscountCardInfo discountCardInfo)
        {
            if (authCardInfo == null)
                throw new ArgumentNullException("authCardInfo");
            this.authCardInfo = authCardInfo;
            this.discountCardInfo = discountCardInfo;
        }

        /// <summary>
        /// Данные карты для авторизации в системе
        /// </summary>
        public IGuestAuthCardInfo AuthCardInfo
        {
            get { return authCardInfo; }
        }

        /// <summary>
        /// Информация о дисконтной карте
        /// </summary>
        public IDiscountCardInfo DiscountCardInfo
        {
            get { return discountCardInfo; }
        }
    }
}
