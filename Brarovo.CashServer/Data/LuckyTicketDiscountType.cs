/*
 * Describes the lucky ticket discount type, which has no fields beyond the shared ones that
 * ConvertFrom reads. Items come only from the overload that takes a card number, a secret and a
 * percent; the base CreateDiscountItem throws NotSupportedException. Whether a driver exists
 * depends on the discount devices configured.
 */
using System.Linq;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using DomainEntities = Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using ILuckyTicketDiscountType = Brarovo.CashServer.Services.Data.ILuckyTicketDiscountType;

namespace Brarovo.CashServer.Data
{
    public sealed class LuckyTicketDiscountType : BaseDiscountType, IRmsAssignable<DomainEntities.LuckyTicketDiscountType>, ILuckyTicketDiscountType
    {
        /// <summary>
        /// Only Id is set here, with no name, unlike the other discount types.
        /// </summary>
        public override DomainEntities.DiscountType RmsDiscountType { get { return new DomainEntities.LuckyTicketDiscountType { Id = Id }; } }

        public override IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Создает новую счастливую карту с указанными параметрами.
        /// </summary>
        /// <param name="source">Источник скидки/наценки.</param>
        /// <param name="authData">Пользователь, применивший скидку/наценку.</param>
        /// <param name="cardNumber">Номер карты.</param>
        /// <param name="cardSecret">Код карты.</param>
        /// <param name="discountPercent">Процент скидки.</param>
        public IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData, string cardNumber, string cardSecret, decimal discountPercent)
        {
            // The card number, secret and percent come from the caller and are passed straight to
            // the new LuckyTicketDiscountItem.
            return new Data.Entities.CashServerEntities.Discounts.LuckyTicketDiscountItem(this, source, authData, cardNumber, cardSecret, discountPercent);
        }

        /// <summary>
        /// Драйвер, связанный с данным видом скидок.
        /// </summary>
        public override IDiscountDriver Driver 
        {
            get
            {
                // Each read queries all not-deleted DiscountDevice entities. With no device marked
                // IsLuckyTicket the driver is null, so callers must handle a missing driver.
                if (!ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<DiscountDevice>(device => device.IsLuckyTicket).Any())
                    return null;
                return LuckyTicketDriver.Instance;
            }
        }

        public void ConvertFrom(DomainEntities.LuckyTicketDiscountType source, IDeserializationContext cache)
        {
            ReadDiscountTypeFields(source, cache);
        }

		public LuckyTicketDiscountType() { }
    }
}
