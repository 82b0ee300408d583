/*
 * Applies a lucky-ticket discount to an order through a remote service and can cancel it later.
 * Process sends the order's card and cash payments, its number and first table number, together
 * with the card secret and discount percent. It stores the transaction id returned by the
 * synchronous call. Cancel sends only that stored transaction back, so it depends on Process
 * having run earlier on the same instance. Validate accepts any sum, and the bonus is removed
 * whenever the payment page is left.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data.V3;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class LuckyTicketBonus : BaseBonusItem
    {
        private readonly ILuckyTicketCard card;

        /// <summary>
        /// Set only by Process. Cancel sends whatever this holds, which is null if Process has not
        /// run on this instance.
        /// </summary>
        private string trancaction;

        private readonly bool allowDelete;

        public override bool AllowDelete
        {
            get { return allowDelete; }
        }

        /// <summary>
        /// Для сериализации.
        /// </summary>
        public LuckyTicketBonus() {}

        /// <summary>
        /// The card supplies the secret and percent in Process. allowDelete is returned unchanged
        /// by AllowDelete.
        /// </summary>
        public LuckyTicketBonus(ILuckyTicketCard card, bool allowDelete)
        {
            this.card = card;
            this.allowDelete = allowDelete;
        }

        public override string Name
        {
            get { return DiscountCardLocalResources.LuckyTicketBonusName; }
        }

        public override bool RemoveOnLeavingPaymentPage
        {
            get { return true; }
        }

        public override void Process(IBaseOrder order, IOrderCloseParameters closeParameters)
        {
            // Only items that BonusHelper.IsCardOrCashPaymentItem accepts are reported. Each one
            // is converted with the order's change sum.
            var orderInfo = new Brarovo.Data.LuckyTicketOrderData
            {
                PaymentItems = order
                    .GetPaymentItems()
                    .Where(p => BonusHelper.IsCardOrCashPaymentItem(p))
                    .Select(p => ConvertToRmsPaymentItem(p, closeParameters.ChangeSum))
                    .ToList(),
                Number = order.Number,
                TableString = order.Tables.First.Num.ToString()
            };

            var discountInfo = new Brarovo.Data.LuckyTicketDiscountData
            {
                CardSecret = card.CardSecret,
                Percent = card.DiscountPercent
            };

            // CallSync blocks until the service answers. The returned transaction is kept for a
            // later Cancel.
            trancaction = Brarovo.Data.ServiceClientFactory.LuckyTicketService.ProcessDicount(orderInfo, discountInfo).CallSync();
        }

        public override void Cancel(IBaseOrder order)
        {
            var discountInfo = new Brarovo.Data.LuckyTicketDiscountData
            {
                Transaction = trancaction
            };

            Brarovo.Data.ServiceClientFactory.LuckyTicketService.CancelDicount(discountInfo).CallSync();
        }

        public override bool Validate(decimal sum)
        {
            return true;
        }

        private static Brarovo.Data.PaymentItem ConvertToRmsPaymentItem(IPaymentItem item, decimal changeSum)
        {
            // Cash is reported net of change: a cash item of 1000 with a ChangeSum of 150 becomes
            // an Amount of 850. Non-cash items keep their full Sum.
            var amount = item.Type.IsCash() ? item.Sum - changeSum : item.Sum;
            return new Brarovo.Data.CashPaymentItem {Prepay = item.Prepay, Type = item.Type.GetRmsPaymentType(), Amount = amount};
        }
    }
}
