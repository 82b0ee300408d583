/*
 * A popup that asks how many stickers to print for one cooking order item and prints them when the
 * amount event arrives. A delivery order whose builder is an IDeliveryOrder prints delivery
 * stickers with the delivery's customer. Any other order, including a delivery order whose builder
 * does not implement IDeliveryOrder, uses regular-order printing with the sticker number and count
 * given at construction. The popup closes after printing in both cases.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class PrintDeliveryStickersController : PopupController
    {
        private readonly IOrderModel order;
        private readonly ICookingOrderItem productToPrint;
        /// <summary>
        /// stickerNumber and count reach only the regular-order print, and the delivery print
        /// ignores them.
        /// </summary>
        private readonly int stickerNumber;
        private readonly int count;

        public PrintDeliveryStickersController(IPopup popup, IOrderModel order, ICookingOrderItem productToPrint, int stickerNumber, int count)
            : base(popup)
        {
            this.order = order;
            this.productToPrint = productToPrint;
            this.stickerNumber = stickerNumber;
            this.count = count;
            Events.PrintDeliveryStickersForRegularOrderAmount += Events_PrintDeliveryStickersForRegularOrderAmount;
        }

        /// <summary>
        /// The entered amount is cast to int, which drops the fraction, so 2.7 prints 2 stickers.
        /// </summary>
        private void Events_PrintDeliveryStickersForRegularOrderAmount(object sender,
            ModelEventArgs<IPrintDeliveryStickersForRegularOrderModel> e)
        {
            if (order.IsDeliveryOrder)
            {
                var deliveryOrder = order.Builder as IDeliveryOrder;
                if (deliveryOrder != null)
                {
                    PrintManager.PrintDeliveryStickers(
                        deliveryOrder,
                        deliveryOrder.Delivery.GetCustomer(),
                        new List<ICookingOrderItem>
                        {
                            productToPrint
                        },
                        (int)e.Model.StickersAmount.DecimalValue);
                    ClosePopup();
                    // The return keeps the regular-order print from also running for a delivery
                    // order.
                    return;
                }
            }

            PrintManager.PrintDeliveryStickersForRegularOrder(order,
                new List<ICookingOrderItem>
                {
                    productToPrint
                }, stickerNumber, count,
                (int)e.Model.StickersAmount.DecimalValue);
            ClosePopup();
        }
    }
}
