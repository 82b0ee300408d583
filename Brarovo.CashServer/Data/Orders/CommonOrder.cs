/*
 * Represents a regular order entity. Nearly all of its data is passed through to BaseOrder, and
 * this class adds only the owner terminal id, the client card number and the client payments
 * limit. Instances are immutable; CreateBuilder wraps the current order in a new
 * CommonOrderBuilder for building changed data. A static helper returns the FieldInfo of the
 * private ownerTerminalId field for access by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Orders_ = Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
  /// <summary>
  /// Класс описывает сущность обычного заказа (не фастфуда)
  /// </summary>
  [CashServerDataClass]
  public sealed class CommonOrder: BaseOrder, ICommonOrderEntity
  {
    /// <summary>
    /// Set in code only by the constructor; the FieldInfo from
    /// TryGetFastFoodOrderOwnerTerminalIdField is the route to this value through reflection.
    /// </summary>
    private readonly Guid? ownerTerminalId;

    private readonly string clientCardNumber;
    private readonly decimal? clientPaymentsLimit;

    // Метод необходим для грязных hack'ов с рефлексией и заменой ownerTerminalId
    public static FieldInfo TryGetFastFoodOrderOwnerTerminalIdField()
    {
      // Looks the field up by its string name among private instance fields, so renaming
      // ownerTerminalId still compiles but makes every call throw here.
      var field = typeof(CommonOrder).GetField("ownerTerminalId", BindingFlags.Instance | BindingFlags.NonPublic);
      // Despite the Try prefix, the method never returns null: a missing field raises
      // InvalidOperationException instead.
      if (field == null)
      {
        throw new InvalidOperationException("“CommonOrder” type hasn't “ownerTerminalId” field.");
      }

      return field;
    }

    /// <summary>
    /// Создаёт нового билдера сущности <see cref="IBaseOrderBuilder"/> на базе этой сущности.
    /// </summary>
    public override IBaseOrderBuilder CreateBuilder()
    {
      // Each call creates a new CommonOrderBuilder over this instance.
      return new CommonOrderBuilder(this);
    }

    /// <summary>
    /// ID терминала, на котором открыт заказ (только для фастфуда)
    /// </summary>
    public Guid? OwnerTerminalId
    {
      get { return ownerTerminalId; }
    }

    /// <summary>
    /// Номер карты постоянных клиентов. Может быть null
    /// </summary>
    public string ClientCardNumber
    {
      get { return clientCardNumber; }
    }

    /// <summary>
    /// Максимальная сумма платежей по гостевой карте. Может быть null
    /// </summary>
    public decimal? ClientPaymentsLimit
    {
      get { return clientPaymentsLimit; }
    }

    /// <summary>
    /// Sets none of this class's three own fields, so they stay null.
    /// </summary>
    private CommonOrder()
    {
    }

    /// <summary>
    /// Passes every argument except the last three to BaseOrder in the same order. When BaseOrder's
    /// parameter list changes, this list and the base call must change together. Many neighbouring
    /// parameters share types (several Guid, bool, int and decimal values), so a swapped pair would
    /// still compile.
    /// </summary>
    public CommonOrder(
      Guid id,
      DateTime? pricingTime,
      IOrderCloseInfo closeInfo,
      VatInvoiceParameters vatInvoiceParameters,
      IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters,
      OrderVatInvoiceInfo vatInvoiceInfo,
      IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo,
      IAppliedPriceCategory appliedPriceCategory,
      IClientPriceCategory defaultPriceCategory,
      IEnumerable<IRootOrderItem> items,
      IDiscountsContainer discounts,
      IEnumerable<BaseBonusItem> bonusItems,
      IDictionary<Guid, int> printerCounters,
      int number,
      IEnumerable<string> fiscalChequeNumbers,
      string fiscalDocumentSign,
      DateTime openTime,
      IEnumerable<IPaymentItem> payments,
      IEnumerable<IPaymentItem> donations,
      IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates,
      IEnumerable<IBaseOrderGuest> guests,
      int positionInWaiterOrders,
      DateTime? prechequeTime,
      int repeatBillNumber,
      IRestaurantSection restaurantSection,
      OrderStatus status,
      Brarovo.CashServer.Services.Data.Kitchen.OrderProcessingStatus? processingStatus,
      TablesList tables,
      IUser waiter,
      Guid sessionId,
      IOrderStornoEvent stornoEvent,
      OrderIdAndNum sourceOrderInfo,
      OrderIdAndNum groupOrderInfo,
      OrderIdAndNum childOrderInfo,
      int initialGuestsAmount,
      Guid reserveId,
      bool billInProgress,
      bool billCancelledAfterFiscalization,
      bool billCancelledWithoutConfirmation,
      Guid cashRegisterIdPaymentFailed,
      Guid cashRegisterIdPrepayFailed,
      bool isShutdownOnClosing,
      bool needHideOnCashRegister,
      bool wasPrepayed,
      decimal deletedNewItemsAmount,
      decimal deletedNewItemsSum,
      int nextServeGroupNumber,
      IOrderType orderType,
      string originName,
      string comment,
      IEnumerable<IRemovedOrderItem> removedOrderItems,
      IEnumerable<Guid> customerIds,
      IEnumerable<IOrderCombo> combos,
      Dictionary<string, ExternalDataItem> externalData,
      ICard51OrderInfo braratroCard51Info,
      Orders_.IDelayedDeletionInfo delayedDeletionInfo,
      bool isTopCookingPriority,
      int cookingPriority,
      string tabName,
      bool? isVatIncludedOverride,
      DateTime? lastChangeTimeByWaiter,
      PaymentSplitMode paymentSplitMode,
      string externalNumber,
      Guid? parentOrderId,
      ChequeAdditionalInfo chequeAdditionalInfo,
      Guid eInvoiceOrganizationId,
      IEnumerable<Guid> exitNoPrintUsers,
      Guid? ownerTerminalId,
      string clientCardNumber,
      decimal? clientPaymentsLimit
      )
      :
        base(id, pricingTime, closeInfo, vatInvoiceParameters,
          detailedVatInvoiceParameters, vatInvoiceInfo, detailedVatInvoiceInfo, appliedPriceCategory,
          defaultPriceCategory, items, discounts, bonusItems, printerCounters, number, fiscalChequeNumbers, fiscalDocumentSign,
          openTime, payments, donations, fixedCurrencyRates, guests, positionInWaiterOrders, prechequeTime,
          repeatBillNumber, restaurantSection, status, processingStatus, tables, waiter, sessionId,
          stornoEvent, sourceOrderInfo, groupOrderInfo, childOrderInfo,
          initialGuestsAmount, reserveId, billInProgress, billCancelledAfterFiscalization,
          billCancelledWithoutConfirmation, cashRegisterIdPaymentFailed, cashRegisterIdPrepayFailed, 
          isShutdownOnClosing, needHideOnCashRegister, wasPrepayed,
          deletedNewItemsAmount, deletedNewItemsSum, nextServeGroupNumber, orderType,
          originName, comment,
          removedOrderItems, customerIds, combos, externalData, braratroCard51Info, delayedDeletionInfo, isTopCookingPriority,
          cookingPriority, tabName, isVatIncludedOverride, lastChangeTimeByWaiter, paymentSplitMode, externalNumber,
          parentOrderId, chequeAdditionalInfo, eInvoiceOrganizationId, exitNoPrintUsers)
    {
      // The three own values are stored without checks, and null is allowed for each, as the
      // property comments state for the card number and the payments limit.
      this.ownerTerminalId = ownerTerminalId;
      this.clientCardNumber = clientCardNumber;
      this.clientPaymentsLimit = clientPaymentsLimit;
    }
  }
}
