/*
 * Applies and cancels a lucky ticket discount through the remote lucky ticket service, and reads
 * lucky ticket cards from magnetic track data. ProcessDiscount builds order data from the
 * payments, order number and first table number, plus the card secret and percent. It calls the
 * service synchronously, stores the returned transaction id on the applied item and saves the
 * order; CancelDiscount later sends that stored id back. Both ignore applied items of other types.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Common.ServiceCommon;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using MagnetTrackData = Brarovo.Framework.Common.CardProcessor.MagnetTrackData;
using Cashserver = Brarovo.CashServer;

namespace Brarovo.CashServer.DiscountSystem
{
    public sealed class LuckyTicketDriver : IDiscountDriver, IDiscountCardProvider
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<LuckyTicketDriver>();

        public static readonly LuckyTicketDriver Instance = new LuckyTicketDriver();

        private LuckyTicketDriver()
        {
        }

        public ICardInfo GetCard(MagnetTrackData trackData)
        {
            string cardNumber;
            // The card number from the out parameter is discarded; only the card info is returned.
            return ServiceFactory.Instance.Discounts.GetLuckyTicketCard(trackData, out cardNumber);
        }

        public IDiscountCardInfo GetCardByNumber(string number)
        {
            // Always returns null, so no card can be found by a typed number through this
            // provider.
            return null;
        }

        public void ProcessDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem item, ILockedObjectsToken token)
        {
            Log.Debug("Processing discout on order: " + orderBuilder.Id + ", correction item: " + item);
            var discountItem = item as AppliedLuckyTicketDiscountItem;
            if (discountItem == null)
            {
                return;
            }

            var discount = (LuckyTicketDiscountItem) item.Discount;

            // Change is what was paid above the order's result sum; for example payments of 1000
            // against a result of 800 give change 200.
            var change = orderBuilder.GetPaymentItems().Sum(i => i.Sum) - 
                ServiceFactory.Instance.Orders.GetResultSum(orderBuilder.ToBaseOrder());

            // The lambda passes the captured change by ref, so cash items consume it in payment
            // order while ToList runs the projection: with change 200, cash 1000 and card 500 are
            // reported as 800 and 500.
            var orderData = new LuckyTicketOrderData
            {
                PaymentItems =
                    orderBuilder
                        .GetPaymentItems()
                        .Select(pItem => ConvertToRmsPaymentItem(pItem, ref change))
                        .ToList(),
                Number = orderBuilder.Number,
                TableString = orderBuilder.Tables.First.Num.ToString()
            };
            var discountData = new LuckyTicketDiscountData
            {
                CardSecret = discount.CardSecret,
                Percent = discount.DiscountPercent
            };

            // The transaction id is kept on the applied item and the order is saved with the lock
            // token, so CancelDiscount can send the same id later.
            discountItem.TransactionId = ServiceClientFactory.LuckyTicketService.ProcessDicount(orderData, discountData).CallSync();
            orderBuilder.ToBaseOrder().Save(token);
        }

        public void CancelDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem appliedDiscountItem)
        {
            Log.Debug("Canceling discout on order: " + orderBuilder.Id + ", correction item: " + appliedDiscountItem);
            var discountItem = appliedDiscountItem as AppliedLuckyTicketDiscountItem;
            if (discountItem == null)
            {
                return;
            }
            var discountData = new LuckyTicketDiscountData { Transaction = discountItem.TransactionId };
            ServiceClientFactory.LuckyTicketService.CancelDicount(discountData).CallSync();
        }

        public static string GetCardSecret(MagnetTrackData trackData)
        {
            // Wraps Track2 in the ';' start and '?' end sentinels of a track 2 string.
            return ";" + trackData.Track2 + "?";
        }

        private static PaymentItem ConvertToRmsPaymentItem(Cashserver.Services.Data.IPaymentItem item, ref decimal changeSum)
        {
            var sum = item.Sum;
            if (item.Type.IsCash())
            {
                // Cash absorbs as much change as it can: cash 300 with change 500 reports 0 and
                // leaves 200 for the next cash item. Non-cash items keep their full sum.
                if (sum >= changeSum)
                {
                    sum -= changeSum;
                    changeSum = 0;
                }
                else
                {
                    changeSum -= sum;
                    sum = 0;
                }
            }
            return new CashPaymentItem
            {
                Prepay = item.Prepay,
                Type = item.Type.GetRmsPaymentType(),
                Amount = sum
            };
        }
    }
}
