/*
 * Moves courier delivery orders and ordinary orders through their billing and printing steps.
 * Delivery orders go from NEW (billed, then WAITING_A_SEND) to IN_PROGRESS, and ordinary orders
 * are billed, printed or have their bill cancelled. Each entry method takes a lock with
 * GetLockSilent, verifies it with CheckLock, builds an order builder from the entity, runs its
 * checks and saves through lckHolder.LockedObjects inside the same using block.
 * PrepareDeliveryForSending must run before SendDelivery, since sending requires the
 * WAITING_A_SEND status it sets. PrintDeliveryBillInternal is shared by three callers, and
 * PrecheckBillOperation by PrintBillCheque and BillOrder.
 */
extern alias IxteMexApiV7;
using IxteMex.Api.Data.Print;using IxteMex.Api.Exceptions;using System;using System.Collections.Generic;using System.Linq;using Brarovo.CashServer.Services;using Brarovo.CashServer.Services.Data;using Brarovo.CashServer.Services.Data.Discounts;using Brarovo.CashServer.Services.Data.Deliveries;using Brarovo.CashServer.Services.Data.LockInfo;using Brarovo.CashServer.Services.Data.Orders;using Brarovo.CashServer.Services.Data.PriceList;using Brarovo.CashServer.Services.EntityBuilders.Deliveries;using Brarovo.CashServer.Services.EntityBuilders.Orders;using Brarovo.CashServer.Services.Exceptions;using Brarovo.CashServer.Services.Extensions;using Brarovo.CashServer.Services.Helpers;using Brarovo.Data;using Brarovo.Framework.Common;using Brarovo.Framework.Data;using IxteMex.Api.Extensions;using IxteMex.Api.Print;using IxteMex.Api.V7.Editors;using IxteMex.Api.V7.Extensions;
namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
/// <summary>
/// Works only when delivery payment happens at delivery close; the configuration is checked before
/// any lock is taken.
/// </summary>
private void PrepareDeliveryForSending(IUser user, IDeliveryOrderEntity order, Boolean throwOnChanges){if(Services.Config.DeliveryPaymentTimeOption!=DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE){throw new NotSupportedException("Method PrepareDeliveryForSending supported only for DeliveryPaymentTimeOption == BeforeClosing.");}
// The lock is held for the rest of the method, so the checks, billing and final save all see one
// consistent order state.
Log.Debug(String.Format("Preparing delivery order #{0} ({1}) for sending...",order.Number,order.Id));using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);
if(order.IsSelfService()){throw new InvalidOperationException(String.Format("Order #{0} ({1}) type is pick up ({2}). Only courier orders can be prepared for sending.",order.Number,order.Id,order.OrderType.Name));}
if(order.Delivery.Status!=DeliveryStatus.NEW){throw new InvalidOperationException(String.Format("Order #{0} ({1}) delivery status is {2}. Only new deliveries can be prepared for sending.",order.Number,order.Id,order.Delivery.Status));}
// Deleted items are ignored, so an order whose items are all deleted counts as empty and is
// rejected.
var notDeletedItems=order.Items.WhereNotDeleted().ToList();if(notDeletedItems.IsEmpty()){throw new InvalidOperationException(String.Format("Order #{0} ({1}) is empty. Either cancel the delivery using {2} method or add products to prepare them for sending.",order.Number,order.Id,"CancelNewDelivery"));}
if(notDeletedItems.Any(i=>!i.Printed())){throw new InvalidOperationException(String.Format("Order #{0} ({1}) contains non-printed items. Print them using {2} method before preparing delivery for sending.",order.Number,order.Id,"PrintOrderItems"));}
// The permission check follows the state checks, so an order in the wrong state reports that error
// even to a user without the permission.
EditSessionWriter.CheckPermission(user,"prepare delivery for sending",Permission.CAN_APPROVE_DELIVERY);
// The result is the delivery service product id from the restriction check's allowed item, or null
// when there is none; auto-addition receives it next.
var orderBuilder=order.CreateBuilder();var deliveryServiceProductId=CheckDeliveryRestrictions(orderBuilder,user);
// When throwOnChanges is true and auto-addition added products, the changed order is saved before
// the exception is thrown. The caller then sees the added products and can call again to accept
// them. With throwOnChanges false, the additions simply go on into billing.
var productsAdded=HandleAutoAddition(orderBuilder,user,deliveryServiceProductId);if(throwOnChanges&&productsAdded){orderBuilder.ToBaseOrder().Save(lckHolder.LockedObjects);throw new EntityModifiedException(orderBuilder.Id,String.Format("Order #{0} ({1}) has been changed according to the product auto-addition settings. Call this method again if you are ok with that changes.",orderBuilder.Number,orderBuilder));}
// Billing comes before the status change; if billing fails, the exception leaves the method before
// WAITING_A_SEND is set or saved.
try{Services.Orders.Bill(orderBuilder,user,ServiceBackgroundRunner.Silent,lckHolder.LockedObjects);}
catch(BillOperationException ex){throw new EntityUsingException(order.Id,"Can't bill order. "+ex.Message);}
orderBuilder.Delivery.Status=DeliveryStatus.WAITING_A_SEND;orderBuilder.ToBaseOrder().Save(lckHolder.LockedObjects);Log.Debug(String.Format("Order #{0} ({1}) is now waiting for sending",order.Number,order.Id));}}
/// <summary>
/// Requires an order already prepared by PrepareDeliveryForSending, and a courier must be assigned
/// before the status becomes IN_PROGRESS.
/// </summary>
private void SendDelivery(IUser user, IDeliveryOrderEntity order){Log.Debug(String.Format("Sending delivery order #{0} ({1})...",order.Number,order.Id));
using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);if(order.IsSelfService()){throw new InvalidOperationException(String.Format("Order #{0} ({1}) type is pick up ({2}). Only courier orders can be sent.",order.Number,order.Id,order.OrderType.Name));}
if(order.Delivery.Status!=DeliveryStatus.WAITING_A_SEND){throw new InvalidOperationException(String.Format("Order #{0} ({1}) delivery status is {2}. Only waiting deliveries can be sent.",order.Number,order.Id,order.Delivery.Status));}
EditSessionWriter.CheckDeliveryCourierAssigned(order);
Services.Deliveries.FireDelayPredictionEventIfNeed(order,user);
// The bill is printed here only when the printed bill is not actual and the print time option is
// not AT_ORDER_PAYMENT. The return value is not needed because the builder is saved
// unconditionally on the next line.
var orderBuilder=order.CreateBuilder();if(!order.Delivery.IsPrintedBillActual&&Services.Config.DeliverySettings.DeliveryBillPrintTimeOption!=DeliveryBillPrintTimeOption.AT_ORDER_PAYMENT){PrintDeliveryBillInternal(user,orderBuilder);}
// LastSendTime is stored in local time, and the send time and IN_PROGRESS status are saved
// together in one save.
orderBuilder.Delivery.LastSendTime=DateTime.Now;orderBuilder.Delivery.Status=DeliveryStatus.IN_PROGRESS;orderBuilder.ToBaseOrder().Save(lckHolder.LockedObjects);}}
/// <summary>
/// Manual printing is allowed only under the MANUALLY option; the option is checked before locking.
/// </summary>
private void PrintDeliveryBill(IUser user, IDeliveryOrderEntity order){var deliveryBillPrintTimeOption=Services.Config.DeliverySettings.DeliveryBillPrintTimeOption;if(deliveryBillPrintTimeOption!=DeliveryBillPrintTimeOption.MANUALLY){throw new InvalidOperationException(String.Format("Cannot print delivery bill manually, because delivery bill print time option is set to {0}. Use {1} to check how should delivery bill be printed — manually or automatically.",deliveryBillPrintTimeOption.ToApi(),"DeliveryBillPrintTimeOption"));}
using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);
// The builder is saved only when printing reports true, so a print that returns false leaves the
// stored order untouched.
var orderBuilder=order.CreateBuilder();if(PrintDeliveryBillInternal(user,orderBuilder)){orderBuilder.ToBaseOrder().Save(lckHolder.LockedObjects);}}}
/// <summary>
/// Shared by SendDelivery, PrintDeliveryBill and PrintOrderItems. It refuses delivered, closed or
/// cancelled deliveries and any included item not yet printed. Reprinting an already actual bill
/// needs CAN_PRINT_BILL_AGAIN. It never saves; it returns the service's print result, which callers
/// use to decide whether to save.
/// </summary>
private Boolean PrintDeliveryBillInternal(IUser user, IDeliveryOrderBuilder order){if(order.Delivery.Status.In(DeliveryStatus.DELIVERED,DeliveryStatus.CLOSED,DeliveryStatus.CANCELLED)){throw new InvalidOperationException(String.Format("Cannot print delivery bill for order #{0} ({1}) which delivery status is {2}.",order.Number,order.Id,order.Delivery.Status));}
if(Services.Orders.GetIncludedItems(order).Any(i=>!i.Printed())){throw new InvalidOperationException(String.Format("Cannot print delivery bill for order #{0} ({1}) with non-printed items. Print items using {2} before printing delivery bill.",order.Number,order.Id,"PrintOrderItems"));}
if(order.Delivery.IsPrintedBillActual){EditSessionWriter.CheckPermission(user,"repeat delivery bill printing",Permission.CAN_PRINT_BILL_AGAIN);}
return Services.Deliveries.PrintDeliveryBill(order);}
/// <summary>
/// A failed restriction check does not stop the delivery if the user holds
/// CAN_BYPASS_DELIVERY_RESTRICTIONS; otherwise the permission check rejects the call.
/// </summary>
private static Guid? CheckDeliveryRestrictions(IDeliveryOrderBuilder orderBuilder, IUser user){var checkConditionResult=Services.Deliveries.CheckDeliveryRestrictions(orderBuilder,ServiceBackgroundRunner.Silent);
if(!checkConditionResult.Allow){EditSessionWriter.CheckPermission(user,"send the delivery",Permission.CAN_BYPASS_DELIVERY_RESTRICTIONS);}
// The null-conditional yields null when the check returned no allowed item, and that null is
// passed on to auto-addition.
return checkConditionResult.AllowedItem?.DeliveryServiceProductId;}
/// <summary>
/// Returns the service's result, which PrepareDeliveryForSending reads as "products were added".
/// The callback vets each product before it is auto-added. A product without a cooking place type,
/// or whose type has no cooking place in the section, raises ConstraintViolationException and
/// aborts the whole addition; otherwise it returns true.
/// </summary>
private static Boolean HandleAutoAddition(IDeliveryOrderBuilder orderBuilder, IUser user, Guid? deliveryServiceProductId){return Services.Deliveries.HandleAutoAdditionAndDeliveryCost(orderBuilder,deliveryServiceProductId,user,(product,section)=>{if(product.CookingPlaceType==null){throw new ConstraintViolationException($"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because the product doesn't have cooking place type.");}
if(section.GetCookingPlaceByTypeAndProduct(product.CookingPlaceType,product)==null){throw new ConstraintViolationException($"Cannot auto-add product “{product.Name}” ({product.Id}) to order #{orderBuilder.Number} ({orderBuilder}) because “{product.CookingPlaceType.Name}” cooking place type settings are invalid.");}
return true;});}
/// <summary>
/// Thin wrappers that expose service and configuration state to other parts of this partial class.
/// </summary>
private static bool IsAllCafeSessionsOpen(){return Services.CafeSessions.IsAllCafeSessionsOpen;}
private static bool IsAllCafeSessionsClosed(){return Services.CafeSessions.IsAllCafeSessionsClosed;}
private static Boolean IsMultiCashRegisterConfiguration(){return Services.Config.NeedSplitOrderBetweenCashRegisters;}
/// <summary>
/// Whether a message is remembered depends only on expireTime, through
/// MessagesHelper.ShouldRemember; the same rule applies to the error, warning and notification
/// variants.
/// </summary>
private static void AddErrorMessageImpl(string message,string sender,TimeSpan?expireTime)=>Services.Messages.AddErrorMessage(message,sender,expireTime,MessagesHelper.ShouldRemember(expireTime));
private static void AddWarningMessageImpl(string message,string sender,TimeSpan?expireTime)=>Services.Messages.AddWarningMessage(message,sender,expireTime,MessagesHelper.ShouldRemember(expireTime));
private static void AddNotificationMessageImpl(string message,string sender,TimeSpan?expireTime)=>Services.Messages.AddNotificationMessage(message,sender,expireTime,MessagesHelper.ShouldRemember(expireTime));
/// <summary>
/// The API items are converted into builders bound to orderBuilder. An empty result raises
/// ArgumentException, after the lock has already been taken.
/// </summary>
private void PrintOrderItems(IUser user,IBaseOrderEntity order,IEnumerable<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem>orderItems){using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);var orderBuilder=order.CreateBuilder();var orderItemBuilders=EditSessionWriter.ConvertOrderCookingItems(orderItems,orderBuilder).ToList();if(orderItemBuilders.IsEmpty()){throw new ArgumentException("Products list is empty.","orderItems");}
// The order must be new and accessible to the user, and its order type must be filled as required
// for cooking print, before CheckAndPrint runs.
if(orderItemBuilders.Any(i=>i.Deleted)){throw new ConstraintViolationException("Cannot print deleted items.");}
EditSessionWriter.CheckOrderStatusIsNew(orderBuilder.Status);
EditSessionWriter.CheckOrderAccessPermissions(orderBuilder,user);
EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder,OrderTypeFillRequirements.FOR_PRINT_COOKING);
// Any result other than SUCCESS becomes an EntityUsingException that carries the service's error
// message.
var checker=new PluginPermissionChecker(user,ExceptionTransformation.LocalizeException);var checkAndPrintResult=Services.Orders.CheckAndPrint(orderBuilder,orderItemBuilders,checker,lckHolder.LockedObjects);if(checkAndPrintResult.ResultType!=ServicePrintResultType.SUCCESS){throw new EntityUsingException(orderBuilder.Id,"Order item products print operation failed: "+checkAndPrintResult.ErrorMessage+".");}
// Only for delivery orders under the AT_COOKING_STARTED option with no actual bill: printing
// cooking items also prints the delivery bill, and the order is saved only when that print reports
// true.
if(orderBuilder is IDeliveryOrderBuilder deliverOrder&&!deliverOrder.Delivery.IsPrintedBillActual&&Services.Config.DeliverySettings.DeliveryBillPrintTimeOption==DeliveryBillPrintTimeOption.AT_COOKING_STARTED){if(PrintDeliveryBillInternal(user,deliverOrder)){deliverOrder.ToBaseOrder().Save(lckHolder.LockedObjects);}}}}
/// <summary>
/// isBilled is read from the entity before any billing. An order already in BILL status is not
/// billed again, and PrintBill receives that flag. The last argument is true for every printer mode
/// except PRINT_ON_FRONTOFFICE.
/// </summary>
private void PrintBillCheque(IUser user, IBaseOrderEntity order, PrinterSelectionMode printerSelectionMode){using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);
var orderBuilder=order.CreateBuilder();PrecheckBillOperation(user,orderBuilder);var isBilled=order.Status==OrderStatus.BILL;
if(!isBilled){try{Services.Orders.Bill(orderBuilder,user,ServiceBackgroundRunner.Silent,lckHolder.LockedObjects);}
catch(BillOperationException ex){throw new EntityUsingException(order.Id,"Can't bill order. "+ex.Message);}}
PrintManager.Instance.PrintBill(orderBuilder,user,isBilled,printerSelectionMode!=PrinterSelectionMode.PRINT_ON_FRONTOFFICE);}}
/// <summary>
/// Unlike PrintBillCheque, this method calls Bill even for an order already in BILL status, but
/// only when the user has CAN_PRINT_BILL_AGAIN. The cheque text is formatted for tapeWidth and
/// built while the lock is still held.
/// </summary>
private String BillOrder(IUser user, IBaseOrderEntity order, int tapeWidth){String billChequeText;using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);
var orderBuilder=order.CreateBuilder();PrecheckBillOperation(user,orderBuilder);
if(orderBuilder.Status==OrderStatus.BILL&&!user.Allowed(Permission.CAN_PRINT_BILL_AGAIN)){throw new PermissionDeniedException(string.Format("Printing bill cheque for order in status {0} requires permission {1}",IxteMexApiV7::IxteMex.Api.Data.Orders.OrderStatus.BILL,Permission.CAN_PRINT_BILL_AGAIN),new[]{Permission.CAN_PRINT_BILL_AGAIN.Code},new[]{Permission.CAN_PRINT_BILL_AGAIN.LocalName});}
try
{Services.Orders.Bill(orderBuilder,user,ServiceBackgroundRunner.Silent,lckHolder.LockedObjects);}
catch(BillOperationException ex)
{throw new EntityUsingException(order.Id,"Can't bill order. "+ex.Message);}
billChequeText=PrintManager.Instance.GetBillChequeText(orderBuilder,user,tapeWidth);}
return billChequeText;}
/// <summary>
/// DoNotAuthorizeBillCancellation is read once and passed to both the precheck and the
/// cancellation, so both see the same setting.
/// </summary>
private void CancelBill(IUser user, IBaseOrderEntity order){using(var lckHolder=GetLockSilent(order)){CheckLock(lckHolder);
var orderBuilder=order.CreateBuilder();var doNotAuthorizeBillCancelation=Services.Config.DoNotAuthorizeBillCancellation;PrecheckCancelBillOperation(user,orderBuilder,doNotAuthorizeBillCancelation);
// The cash register call is made before Services.Orders.CancelBill, while the lock is held.
Services.CashRegister.PrintBillOnCashRegisterAsync(orderBuilder,user,false,true);
Services.Orders.CancelBill(orderBuilder,user,doNotAuthorizeBillCancelation,lckHolder.LockedObjects);}}
/// <summary>
/// The checks run in a fixed order, and the first one that fails raises its exception.
/// </summary>
private void PrecheckBillOperation(IUser user, IBaseOrderBuilder orderBuilder){EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
if(orderBuilder is IDeliveryOrderBuilder){throw new ConstraintViolationException("Cannot print bill cheque for delivery order.");}
// A user who is neither the order's waiter nor on the same waiter team needs
// CAN_PRINT_OTHERS_TABLES_BILL.
if(user!=orderBuilder.Waiter&&!WaiterTeamHelper.IsSameWaiterTeam(user,orderBuilder.Waiter)&&!user.Allowed(Permission.CAN_PRINT_OTHERS_TABLES_BILL)){throw new PermissionDeniedException("Access denied. User must have "+Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName+" permission to bill others orders.",new[]{Permission.CAN_PRINT_OTHERS_TABLES_BILL.Code},new[]{Permission.CAN_PRINT_OTHERS_TABLES_BILL.LocalName});}
// Order access permissions are checked only when the user is the order's own waiter.
if(user==orderBuilder.Waiter){EditSessionWriter.CheckOrderAccessPermissions(orderBuilder,user);}
if(Services.Orders.GetIncludedItems(orderBuilder).IsEmpty()){throw new ConstraintViolationException("Cannot print bill cheque for empty order.");}
// Only the first non-deleted product missing a scanned commodity mark is named in the message.
var notDeletedItemsWithoutCommodityMark=orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();if(notDeletedItemsWithoutCommodityMark!=null){throw new ConstraintViolationException("Cannot print bill cheque for order ("+orderBuilder.ToLogString()+") with unscanned product's mark ("+notDeletedItemsWithoutCommodityMark.ToLogString()+").");}
if(Services.Orders.GetNotPrintedItems(orderBuilder).Any()){throw new ConstraintViolationException("Cannot print bill cheque for order with non-printed items. Print all order items with PrintOrderItemProducts method before.");}
// A ReserveId of Guid.Empty means there is no reservation. A banquet reservation must be
// INPROGRESS before its bill can be printed.
if(orderBuilder.ReserveId!=Guid.Empty){var reserve=Services.FrontEntities.Get<IReserveEntity>(orderBuilder.ReserveId);if(reserve.IsBanquet&&reserve.Status!=CashServer.Services.Data.ReserveStatus.INPROGRESS){throw new ConstraintViolationException("Cannot print bill cheque for banquet in status {0}.",reserve.Status.ToApiReserveStatus());}}
if(orderBuilder.Waiter==null){throw new InvalidOperationException("Cannot print bill cheque for order without waiter.");}
EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder,OrderTypeFillRequirements.FOR_PRINT_BILL);
EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(orderBuilder,user);}
}}
