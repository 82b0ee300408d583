/*
 * Keeps the live list of deliveries whose bill should now be printed automatically, filtered from
 * the caller's collection by CalculateNeedToPrintDeliveryBill. The filter is re-evaluated from
 * changes of order status, batch-update state and the two bill-printed flags. It is given no timer
 * or settings observable.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
    public sealed class DeliveryBillAutoPrintModel : DisposableModelBase<DeliveryBillAutoPrintModel>, IDeliveryBillAutoPrintModel
    {
        /// <summary>
        /// Доставки, для которых нужно печатать чек
        /// </summary>
        public IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToPrintBill => deliveriesToPrintBill;

        public DeliveryBillAutoPrintModel(ObservableCollection<IDeliveryInfoModel> allDeliveries)
        {
            if (allDeliveries == null) throw new ArgumentNullException("allDeliveries");

            deliveriesToPrintBill = AddDisposable(ReadOnlyFilterCollection<IDeliveryInfoModel>.Create(allDeliveries,
                d => !d.InBatchUpdate && CalculateNeedToPrintDeliveryBill(d),
                DeliveryInfoModel.DeliveryOrderStatusProperty,
                DeliveryInfoModel.InBatchUpdateProperty,
                DeliveryInfoModel.BillPrintedProperty,
                DeliveryInfoModel.IsPrintedBillActualProperty));
        }

        /// <summary>
        /// Checks run in this order: the configured print-time option first, then the
        /// printed-and-actual pair, then the order status required by the option.
        /// </summary>
        private static bool CalculateNeedToPrintDeliveryBill(IDeliveryInfoModel deliveryInfoModel)
        {
            if (deliveryInfoModel == null) throw new ArgumentNullException("deliveryInfoModel");

            // Any of these three print-time options excludes every delivery from auto-print.
            if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption.In(DeliveryBillPrintTimeOption.MANUALLY,
            DeliveryBillPrintTimeOption.AT_DELIVERY_SEND, DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT))
            {
                return false;
            }
            // если чек был напечатан, и его не нужно печатать заново, не печатаем
            if (deliveryInfoModel.BillPrinted && deliveryInfoModel.IsPrintedBillActual) return false;
            // если печатать чек нужно при начале готовки, проверим, произошло ли начало готовки
            if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_STARTED)
            {
                // Statuses past the trigger point still count, so an order first seen when it is
                // already Packed still gets its bill printed.
                return deliveryInfoModel.DeliveryOrderStatus.In(DeliveryOrderStatus.CookingStarted, DeliveryOrderStatus.CookingCompleted,
                    DeliveryOrderStatus.Packed);
            }
            // если печатать чек нужно при окончании готовки, проверим, произошло ли окончание готовки
            if (Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.AT_COOKING_COMPLETED)
            {
                return deliveryInfoModel.DeliveryOrderStatus.In(DeliveryOrderStatus.CookingCompleted, DeliveryOrderStatus.Packed);
            }

            // Any other print-time option prints as soon as the bill is either not yet printed or
            // no longer actual, whatever the order status. For example, a printed bill whose
            // IsPrintedBillActual turns false puts the delivery back into the list.
            return true;
        }

        private readonly ReadOnlyFilterCollection<IDeliveryInfoModel> deliveriesToPrintBill;
    }
}
