/*
 * Decides whether a saved delivery order may be cancelled while not every cafe session is open. It
 * applies only when the DTO sets status CANCELLED on an order that exists and is not already
 * cancelled; if all sessions are open, the cancellation passes. A prepaid order, or one with a
 * payment that is not ready for pay or is processed externally, fails. Otherwise the setting for
 * deleting orders outside a session decides. The error text depends on whether a multi cash
 * register configuration is in use.
 */
using System.Linq;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.Delivery.Validation.Validators
{
    internal sealed class DeliveryOrderDtoValidator : ValidatorGeneric<DeliveryOrderDto>
    {
        public override string Validate(DeliveryOrderDtoValidationContext validationContext, DeliveryOrderDto objectToValidate)
        {
            var order = validationContext.OperationService.TryGetDeliveryOrderById(objectToValidate.OrderId.GetValueOrFakeDefault());
            if (order == null ||
                objectToValidate.DeliveryStatus != DeliveryStatusDto.CANCELLED ||
                order.DeliveryStatus == Data.Brd.DeliveryStatus.Cancelled)
            {
                return null;
            }

            if (validationContext.OperationService.IsAllCafeSessionsOpen)
                return null;

            if (order.WasPrepaid || order.Payments.Any(p => p.Status != PaymentStatus.ReadyForPay || p.IsProcessedExternally))
                return GetClosedCafeSessionErrorMesssage(validationContext);

            var canDeleteOrdersOutOfCafeSession = validationContext.OperationService.GetCanDeleteOrdersWithoutCafeSession();
            // Under ALL, an order whose items are each either deleted or still ADDED passes. Any
            // other case reaches the final error, because the next check needs the other setting.
            if (canDeleteOrdersOutOfCafeSession == CanDeleteOrdersOutOfCafeSession.ALL)
            {
                if (objectToValidate.DeliveryOrderItems.All(i => i.Deleted || i.Status == DeliveryOrderItemStatusDto.ADDED))
                    return null;
            }

            if (canDeleteOrdersOutOfCafeSession == CanDeleteOrdersOutOfCafeSession.WITHOUT_WRITEOFF_ONLY &&
                !objectToValidate.DeliveryOrderItems.Any(i => PrintedOrDeletedWithWriteoff(i, validationContext.OperationService)))
                return null;

            return GetClosedCafeSessionErrorMesssage(validationContext);
        }

        private static string GetClosedCafeSessionErrorMesssage(DeliveryOrderDtoValidationContext validationContext) =>
            validationContext.OperationService.IsMultiCashRegisterConfiguration
                ? DeliveryLocalResources.CannotDeleteOrderAllCafeSessionsMustBeOpened
                : DeliveryLocalResources.CannotDeleteOrderSessionIsClosed;

        /// <summary>
        /// Because &amp;&amp; binds before ||, an item counts once it is not ADDED and either has
        /// no deletion method or has a removal type whose write-off type is not None. A deletion
        /// method with no removal type does not count.
        /// </summary>
        private static bool PrintedOrDeletedWithWriteoff(DeliveryOrderItemDto item, IOperationServiceProxy operationService) =>
            item.Status != DeliveryOrderItemStatusDto.ADDED &&
            (item.DeletionMethod == null ||
             item.DeletionMethod.RemovalType != null &&
             operationService.GetRemovalTypeById(item.DeletionMethod.RemovalType.Id).WriteoffType != Data.Orders.WriteoffType.None);
    }
}
