/*
 * Private helpers of the operation service that print banquet and table-reservation cheques,
 * prepay orders through the main cash register, check whether products can be sold against the
 * stop list, register external payment processors, and delete orders or cancel reserves. Most
 * entity operations first take a silent lock on the order or reserve and throw
 * EntityAlreadyInUseException if the lock fails. They then run validations through
 * EditSessionWriter and the shared Services, and only then act. DeleteOrder and CancelReserve
 * share CheckOrderCanBeDeleted and DeleteOrderImpl, and pass the lock's LockedObjects token on so
 * that deletion runs under the lock they already hold.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Xml.Serialization;
using Unity;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using IxteMex.Api.V4.Payment;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using BaseOrderExtensions = Brarovo.CashServer.Services.Extensions.BaseOrderExtensions;
using FrontEntityExtensions = Brarovo.CashServer.Services.Extensions.FrontEntityExtensions;
using UserExtensions = Brarovo.CashServer.Services.Extensions.UserExtensions;
using PaymentTypeExtensions = Brarovo.CashServer.Services.Extensions.PaymentTypeExtensions;
using RootOrderItemExtensions = Brarovo.CashServer.Services.Extensions.RootOrderItemExtensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IReserve = Brarovo.CashServer.Services.Data.IReserve;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using ReserveCancelReason = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ReserveCancelReason;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
  /// <summary>
  /// Реализация интерфейса <see cref="IOperationService"/>
  /// </summary>
  internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
  {
    #region BuilderHandlers

    /// <summary>
    /// Печать чека брони
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="reserve">Бронь</param>
    private static void PrintBanquet(IUser user, IReserveEntity reserve)
    {
      // All checks and the printing run while the reserve lock is held. The using block releases
      // the lock even when one of the checks throws.
      using (var lck = reserve.GetNewLockSilent())
      {
        if (!lck.IsSuccessLock)
          throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
        // The checks run in a fixed order and the first one that fails throws: the reserve must be
        // New, it must be a banquet, and it must have a linked order.
        if (reserve.Status != ReserveStatus.New)
          throw new ConstraintViolationException("Cannot print banquet cheque for reserve in “{0}” status.", reserve.Status);
        if (!reserve.IsBanquet)
          throw new ConstraintViolationException("Cannot print banquet cheque for reserve.");
        if (reserve.OrderId == Guid.Empty)
          throw new ConstraintViolationException("Cannot print banquet cheque for banquet without order.");
        var order = Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId);
        // An order with no included items is rejected, so a preliminary cheque is never printed
        // for a banquet that has nothing ordered.
        if (Services.Orders.GetIncludedItems(order).IsEmpty())
          throw new ConstraintViolationException("Cannot print banquet cheque for banquet with empty order.");
        PrintManager.PrintBanquetPreliminaryCheque(reserve);
      }
    }

    /// <summary>
    /// Печать чека брони забронированного столика
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="reserve">Бронь</param>
    private static void PrintTableReservedCheque(IUser user, IReserve reserve)
    {
      // Only the status is checked here and no lock is taken before printing the reservation info.
      if (reserve.Status != ReserveStatus.New)
        throw new ConstraintViolationException("Cannot print table reserved cheque for reserve in “{0}” status.", reserve.Status);
      PrintManager.PrintTablesReserveInfo(reserve);
    }

    /// <summary>
    /// Производит предоплату указанного заказа на сервере для пользователя
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="order">Заказ</param>
    /// <param name="paymentType">Тип платежа</param>
    /// <param name="sum">Сумма</param>
    private void PayOrderAndPayOutOnUser(IUser user, IBaseOrderEntity order, IPaymentType paymentType, decimal sum)
    {
      decimal orderSum;
      int orderSyncRevision;

      // The setting is read before the lock is taken and is passed to the main cash call as its
      // askForRegistration flag.
      bool askForRegistration = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

      // The lock covers only the local validations and the reading of the order values. It is
      // released before the remote payment call below, so the main cash register is not called
      // while this order is locked.
      using (var lck = order.GetNewLockSilent())
      {
        if (!lck.IsSuccessLock)
          throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

        var orderBuilder = order.CreateBuilder();

        // A null payment type comes from PayOrder. In that case the payment-type check is skipped,
        // and Guid.Empty is sent as the type id further down.
        if (paymentType != null)
          EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, orderBuilder, false);
        // Orders whose type must be filled on precheque are rejected here, before any remote
        // payment is attempted.
        EditSessionWriter.CheckOrderTypeFilledIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnPrecheque);

        orderSum = Services.Orders.GetResultSum(order);

        // The main cash register checks whether the payment is possible itself and refuses it
        // with a RemotePaymentFailure fault (as V5 pays).

        orderSyncRevision = order.SyncRevision;
      }

      // Three failure kinds from the main cash call are turned into PaymentActionFailedException.
      // For a RemotePaymentFailure fault, the remote state is appended to the message: message "X"
      // with state S becomes "X Reason: S.".
      try
      {
        Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(
          order.Id, user.Id, paymentType == null ? Guid.Empty : paymentType.Id, sum, askForRegistration, null, IxteMex.Api.Common.PluginCallerDeterminator.Instance, true);
      }
      catch (System.ServiceModel.FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> ex)
      {
        throw new PaymentActionFailedException(ex.Message + " Reason: " + ex.Detail.RemotePaymentState + ".");
      }
      catch (FrontConnectionException ex)
      {
        throw new PaymentActionFailedException(ex.Message);
      }
      catch (RemoteOrderPaymentException ex)
      {
        throw new PaymentActionFailedException(ex.Message);
      }
    }

    /// <summary>
    /// Производит предоплату указанного заказа на сервере для выбранного кошелька пользователя.
    /// </summary>
    /// <param name="user">Кошелек пользователя</param>
    /// <param name="order">Заказ</param>
    private void PayOrder(IUser user, IBaseOrderEntity order)
    {
      // This passes a null payment type and a zero sum, so the payment-type validation is skipped
      // and Guid.Empty is sent as the type id.
      PayOrderAndPayOutOnUser(user, order, null, decimal.Zero);
    }
    #endregion

    #region OperationHandlers
    /// <summary>
    /// Проверка права на редактировани заказа
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="order">Заказ</param>
    /// <returns>Есть ли права на редактирование</returns>
    private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
    {
      // Only PermissionDeniedException is turned into false. Any other exception from the check
      // propagates to the caller.
      try
      {
        EditSessionWriter.CheckOrderAccessPermissions(order, user);
      }
      catch (PermissionDeniedException)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Проверить ограничения на возможность продажи продуктов. Учитывается стоп-лист и наличие права CAN_EDIT_MENU.
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="productsAndAmount">Список пар с идентификатором продукта и количеством на продажу</param>
    /// <returns>Возвращает ограничения на продажу продуктов</returns>
    private ProductsSellingRestrictions CheckProductsSellingRestrictions(IUser user, Dictionary<IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct, decimal> productsAndAmount)
    {
      // The decimal constructor with scale 3 gives the bounds 0.001 and 999.999. An amount outside
      // that range, such as 0 or 1000, fails the check, and only the first invalid pair is named
      // in the exception.
      var invalidProducts =
        productsAndAmount.Where(p => p.Value < new decimal(1, 0, 0, false, 3) || p.Value > new decimal(999999, 0, 0, false, 3)).ToList();

      if (invalidProducts.Count > 0)
        throw new ConstraintViolationException("Invalid product '{0}' ({1}) amount '{2}'. Amount must be between {3} and {4}.",
          invalidProducts[0].Key.Name, invalidProducts[0].Key.Id, invalidProducts[0].Value, new decimal(1, 0, 0, false, 3), new decimal(999999, 0, 0, false, 3));

      // overdraft is the requested amount minus the stop-list amount, for example 5 − 3 = 2, and
      // that product is then reported. If the stop-list amount is null, the lifted subtraction
      // gives null and the comparison with 0 is false, so the product is not treated as out of
      // stock.
      var outOfStock = productsAndAmount
        .Select(pair => { var product = pair.Key; var amount = pair.Value; return new { product, overdraft = amount - Services.StopList.GetAmount(GetProductSource(pair.Key), null) }; })
        .Where(p => p.overdraft > 0)
        .ToDictionary(p => p.product, a => a.overdraft.Value);


      // The out-of-stock dictionary is returned with every outcome, including when selling over
      // the stop list is allowed.
      var productsSellingPossibility = outOfStock.Count > 0
          ? (user.Allowed(Permission.CAN_EDIT_MENU)
            ? ProductsSellingPossibility.PossibleOverStopList // есть права - продажа возможна сверх остатка в стоп-листе
            : ProductsSellingPossibility.NotPossible) // нет прав - продажа запрещена
          : ProductsSellingPossibility.Possible; // хранимого количества достаточно для продажи - продажа возможна
      return new ProductsSellingRestrictions(productsSellingPossibility, outOfStock);
    }
    #endregion

    #region ExternalPaymentProcessorHandlers

    /// <summary>
    /// Регистрирует внешнюю платежную систему в RMS для возможности обработки платежей.
    /// </summary>
    /// <param name="paymentProcessor">Внешний обработчик платежей</param>
    /// <returns>Объект который нужно утилизировать после удаления системы</returns>
    /// <exception cref="PaymentSystemRegistrationException"></exception>
    private IDisposable RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor)
    {
      // Local payment systems are matched by comparing their Name with the processor's key, not
      // with its display name.
      var key = paymentProcessor.PaymentSystemKey;
      var name = paymentProcessor.PaymentSystemName;

      var localPaymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(ps => ps.Name == key);
      // An existing external system is reused without calling RMS. An existing non-external system
      // with the same key is a registration error.
      if (localPaymentSystem != null) // платежная система уже имеется у сервера
      {
        if (!localPaymentSystem.IsExternal) // платежная система уже имеется у сервера, но не является внешней
          throw new PaymentSystemRegistrationException("Payment proccessor '{0}' ({1}) already registered as not external.",
            key, name);
      }
      else // платежной системы у сервера нет, регистрируем ее
      {
        try
        {
          // A false result from the synchronous RMS call, or a BrarovoServiceException, both end
          // as PaymentSystemRegistrationException.
          if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
            throw new PaymentSystemRegistrationException("Payment proccessor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
              key, name);
        }
        catch (BrarovoServiceException e)
        {
          throw new PaymentSystemRegistrationException(e.Message);
        }
      }

      // The processor is registered locally in both branches. The lambda supplies the exception
      // that is raised when another processor already holds the same key.
      return new RemotableDisposable(
        ApiServiceProviderFactory.Integrations.RegisterPaymentProcessor(
          paymentProcessor.PaymentSystemKey,
          new PaymentProcessorWrapper(paymentProcessor, pluginName, allowedOperations),
          () => new PaymentSystemRegistrationException("Another payment proccessor with key '{0}' was already registered.", key)));
    }
    #endregion

    /// <summary>
    /// Проверка возможности продажи продукта с указанным типом оплаты.
    /// Возвращает false, если данный тип оплаты не может быть использован при продаже указанного продукта.
    /// </summary>
    private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
    {
      // Both arguments are required, and the result is simply the negation of the payment type's
      // incompatibility check.
      if (product == null)
        throw new ArgumentNullException("product");
      if (paymentType == null)
        throw new ArgumentNullException("paymentType");
      return !paymentType.IsIncompatibleWithProduct(product);
    }

    #region DeleteOrderHandlers

    /// <summary>
    /// Удаляет заказ если возможно
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="order">Заказ</param>
    private void DeleteOrder(IUser user, IBaseOrderEntity order)
    {
      // Delivery orders are rejected before any lock is taken. The method name in the message is
      // taken from an expression on CancelNewDelivery, so the message follows that method's actual
      // name.
      if(order is IDeliveryOrder)
      {
        const string frontApi = "Delivery orders cannot be deleted. Use “{0}” method to cancel them.";
        var currentOrderId = order.Id;
        var operationName = new object[] { ExpressionHelper.GetMethodName<IOperationService>(o => o.CancelNewDelivery(null, null, null)) };
        throw new EntityUsingException(currentOrderId, frontApi, operationName);
      }

      // The order is checked and then deleted under the same lock, and its locked-objects token is
      // passed to the deletion.
      using (var lck = order.GetNewLockSilent())
      {
        if (!lck.IsSuccessLock)
          throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

        CheckOrderCanBeDeleted(order, user);
        DeleteOrderImpl(user, order.CreateBuilder(), lck.LockedObjects);
      }
    }

    /// <summary>
    /// Выполняет удаление заказа и смежных объектов
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="orderBuilder">Строитель заказа, который удаляется</param>
    /// <param name="token">Маркер блокировки заказа</param>
    private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
    {
      // Payments that are not prepay are removed from the builder before deletion, and prepay
      // payments stay on it.
      orderBuilder.Payments.RemoveAll(i => !i.Prepay);
      // Permission checks inside the deletion go through a PluginPermissionChecker that reports a
      // denial as PermissionDeniedException.
      ServiceFactory.Instance.Orders.DeleteOrder(orderBuilder, null, token, user, new PluginPermissionChecker(user, s => new PermissionDeniedException(s)),
        Brarovo.CashServer.Services.Helpers.ServiceBackgroundRunner.Silent, null, IxteMex.Api.Common.PluginCallerDeterminator.Instance, false, false, null, true);
    }

    /// <summary>
    /// Отменить бронь
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="reserve">Бронь</param>
    /// <param name="reason">Причина отмены брони</param>
    private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
    {
      // The reserve is locked and checked before anything is written: edit permission, New status,
      // and the deletability of its order if there is one. A failing check therefore leaves the
      // reserve unchanged.
      using (var lck = reserve.GetNewLockSilent())
      {
        if (!lck.IsSuccessLock)
          throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");

        EditSessionWriter.CheckReserveEditPermission(user);
        EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
        // Guid.Empty as OrderId means the reserve has no order, so the order checks and the
        // deletion are skipped.
        var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
        if (order != null)
          CheckOrderCanBeDeleted(order, user);

        var reserveBuilder = reserve.CreateBuilder();
        // The builder is given the Cancelled status, the converted cancel reason and the
        // modification info of this user before it is saved.
        reserveBuilder.Status = ReserveStatus.Cancelled;
        reserveBuilder.CancelCause = EditSessionWriter.ConvertCancelCause(reason);
        EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user, null);

        // The reserve is saved first, and its order is deleted afterwards under the same
        // locked-objects token.
        reserveBuilder.ToReserve().Save(lck.LockedObjects);

        if (order != null)
          DeleteOrderImpl(user, order.CreateBuilder(), lck.LockedObjects);
      }
    }

    /// <summary>
    /// Проверяет, можно ли удалить заказ
    /// </summary>
    /// <param name="order">Заказ</param>
    /// <param name="user">Пользователь</param>
    private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user)
    {
      // The checks run in order and the first one that fails throws. Access permission comes
      // first, then printed items, processed payments, session requirements, the permission for
      // not-printed items, and finally the prepay sum.
      EditSessionWriter.CheckOrderAccessPermissions(order, user);

      // проверяем наличие напечатанных блюд
      if (Services.Orders.GetIncludedItems(order).Any(i => i.PrintTime.HasValue))
        throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");

      // проверяем наличие оплат
      if (Services.Orders.DoesOrderHaveProcessedPayments(order))
        throw new ConstraintViolationException("Cannot delete order with processed payments.");

      // проверяем необходимость открытой сессии
      if (NeedToCheckSession(order))
      {
        // When a session check is needed, deletion is allowed only on a station that is not a
        // waiter station, and only while every cafe session is open.
        if (Services.LocalDevices.IsWaiterStation)
          throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");

        // для возможности удаления новых или удаленных блюд
        if (!ServiceFactory.Instance.CafeSessions.IsAllCafeSessionsOpen)
          throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
      }

      // проверяем права на удаление ненапечатанных блюд
      if (order.Items.Any(i => !i.PrintTime.HasValue))
      {
        EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to delete order with not printed items.",
          Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
      }

      // проверяем, что задаток равен нулю
      if (order.GetPrepaySum() > decimal.Zero)
        throw new ConstraintViolationException("Cannot delete order with prepay.");
    }

    /// <summary>
    /// A prepaid order always needs the session check. Otherwise the check is needed only when the
    /// order has current or removed items and cannot be deleted outside a session. For example, an
    /// unpaid order with no items and no removed items never needs it.
    /// </summary>
    private static bool NeedToCheckSession(IBaseOrder order)
    {
      if (order.WasPrepaid)
        return true;
      return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
    }
    #endregion

    /// <summary>
    /// Вернуть все типы платежей, которые позволено использовать при выдаче платежа пользователю
    /// </summary>
    private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
    {
      // Payment types are filtered to the non-deleted ones for which paying on the waiter is
      // allowed. The sequence is lazy and is evaluated when it is enumerated.
      return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().
        Where(p => p.IsPayOnWaiterAllowed());
    }

    /// <summary>
    /// The factory is resolved from the Unity container on every access and is not cached.
    /// </summary>
    private static IControllerFactory Controllers
    {
      get { return UnityHelper.GetFactoryContainer().Resolve<IControllerFactory>(); }
    }

    /// <summary>
    /// The print manager is also resolved from the container on every access.
    /// </summary>
    private static IPrintManager PrintManager
    {
      get { return UnityHelper.GetFactoryContainer().Resolve<IPrintManager>(); }
    }

    /// <summary>
    /// An unknown product id gives null instead of throwing. A null category id means the price is
    /// taken without a client price category.
    /// </summary>
    private static decimal? TryGetPriceForCategoryImpl(Guid productId, Guid? clientPriceCategoryId)
    {
      var product = Services.ServerEntities.TryGet<IProduct>(productId);
      if (product == null)
        return null;
      var clientPriceCategory = clientPriceCategoryId.HasValue
        ? Services.ServerEntities.Get<IClientPriceCategory>(clientPriceCategoryId.Value)
        : null;
      return Services.PriceList.GetPrice(product, null, clientPriceCategory, null, null);
    }

    /// <summary>
    /// One cache is shared across the whole projection, so each entity is converted once per call,
    /// and the converted order is passed to every item projection.
    /// </summary>
    private static List<List<IOrderItemProduct>> GetOrderItemProductGroups(IBaseOrderEntity order)
    {
      var cache = new Dictionary<Guid, IxteMex.Api.Data.Entity>();
      var convertedOrder = Data.Projector.CreateFrom(order, cache);
      // Items are grouped first by guest and then into mix groups. For example, guest A with two
      // mixed items and one single item, plus guest B with one item, gives three groups.
      return order.Items
        // Разделяем блюда по гостям
        .GroupBy(orderItem => orderItem.GuestId)
        // Разделяем блюда по смесям
        .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
        // Преобразуем к группам блюд поставщикам
        .Select(mixGroup => mixGroup.Select(orderItem => Data.Projector.CreateFrom(orderItem, cache, convertedOrder, order)).ToList())
        .ToList();
    }

  }
}
