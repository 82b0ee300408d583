/*
 * Removes order items and modifiers from an order being built, adds and removes delivery
 * prepayments and external payments, cancels processed payments, creates payment and donation
 * objects, and changes the amount of a cooking item. Removing an unprinted entry first adds a
 * record to RemovedOrderItems, priced from one snapshot of the order's prices, discounts and
 * taxes. Then it drops the entry's ids from discount applicability, and only then detaches the
 * entry. Payment methods check the item's status flags, change orderBuilder.Payments, and re-fix
 * round discounts when a discount-type payment changes on a NEW order. Amount changes pass both
 * the old and the new amount to UpdateModifiersAmountOnCookingItemAmountChange so that modifier
 * amounts follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Cookies;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ValidationException = Brarovo.CashServer.Data.ValidationException;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис заказов. 
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        #region Удаление позиций
        /// <summary>
        /// Удаляет позицию заказа из заказа. Для неотпечатанной позиции также сохраняет сведения об удалённых позициях.
        /// </summary>
        public void RemoveItem(IBaseOrderBuilder orderBuilder, IRootOrderItemBuilder orderItem, bool sendItemSaleEventForRemovedItemsOnOrderClosed)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (orderItem == null)
                throw new ArgumentNullException(nameof(orderItem));

            // An item whose Id is not among the order's items is ignored without error, so
            // removing the same item twice is a no-op.
            if (orderBuilder.Items.All(item => item.Id != orderItem.Id))
                return;

            // Records are made only when the flag is set and the item has not been printed;
            // printed items are removed with no record. Prices, discounts and taxes are computed
            // once, before anything is removed, so every record for this item uses the same
            // snapshot of the full order.
            if (sendItemSaleEventForRemovedItemsOnOrderClosed && !orderItem.PrintTime.HasValue)
            {
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
                var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, orderDiscounts);

                // Each entry from WithIncludedChildren, the root item and its included children,
                // gets its own removed-item record.
                foreach (var orderEntry in orderItem.WithIncludedChildren())
                {
                    // An entry that is not a choice binding entry takes its cooking place and type
                    // from the root orderItem. A binding entry takes them from its own getters.
                    var bindingEntry = orderEntry as Data.Orders.IChoiceBindingEntry;
                    var cookingPlace = bindingEntry == null ? orderItem.CookingPlace : bindingEntry.GetCookingPlace();
                    var cookingPlaceType = bindingEntry == null ? orderItem.CookingPlaceType : bindingEntry.GetCookingPlaceType();

                    // The parent of the binding entry decides which item Id the record is linked
                    // to and what share it gets. If bindingEntry is null, the null-conditional
                    // yields null and control falls to the default case.
                    switch (((IEntityBuilder)bindingEntry)?.Parent)
                    {
                        case ProductOrderItemBuilder parent:
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, parent.Id, 1, false));
                            break;
                        case CompoundItemComponentBuilder parent:
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, parent.Id, 1, false));
                            break;

                        // On a compound item with two components, one modifier gives two records
                        // of 0.5 each: one linked to the primary component and one to the
                        // secondary. Only the second passes true as the last argument. This
                        // guarded case has to stay ahead of the unguarded CompoundOrderItemBuilder
                        // case below.
                        case CompoundOrderItemBuilder parent when parent.SecondaryComponent != null:
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, parent.PrimaryComponent.Id, 0.5M, false));
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, parent.SecondaryComponent.Id, 0.5M, true));
                            break;

                        // A compound item with no secondary component links the whole share of 1
                        // to its primary component.
                        case CompoundOrderItemBuilder parent:
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, parent.PrimaryComponent.Id, 1, false));
                            break;

                        // Covers the root item itself and any binding entry whose parent is none
                        // of the types above. Such records are linked to no parent Id.
                        default:
                            orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, orderItem.Waiter, cookingPlaceType, cookingPlace,
                                orderBuilder.OrderType, orderPrices, orderTaxes, null, 1, false));
                            break;
                    }
                }
            }

            // The ids of the item and all its included children are collected so that discount
            // applicability is cleared for every one of them, not just the root. This happens
            // before the item leaves Items.
            var allRelatedEntriesIds = orderItem.WithIncludedChildren().Select(orderEntry => orderEntry.Id).ToList();
            Services.Discounts.RemoveApplicableEntries(orderBuilder, allRelatedEntriesIds);

            orderBuilder.Items.Remove(orderItem);
        }

        /// <summary>
        /// Удаляет позиции заказа из заказа.
        /// </summary>
        public void RemoveItems(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems, bool sendItemSaleEventForRemovedItemsOnOrderClosed)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (orderItems == null)
                throw new ArgumentNullException(nameof(orderItems));

            // ToList fully enumerates the sequence before the first removal. This matters if the
            // caller passes a lazy query over the same order's items. Each item then goes through
            // RemoveItem with the same flag.
            orderItems.ToList().ForEach(item => RemoveItem(orderBuilder, item, sendItemSaleEventForRemovedItemsOnOrderClosed));
        }

        /// <summary>
        /// Удаляет модификатор из блюда заказа.
        /// </summary>
        public void RemoveModifier(IBaseOrderBuilder orderBuilder, IProductOrderItemBuilder parentItem, IChoiceBindingEntryBuilder orderEntry)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (parentItem == null)
                throw new ArgumentNullException(nameof(parentItem));
            if (orderEntry == null)
                throw new ArgumentNullException(nameof(orderEntry));

            // Unlike RemoveItem, no flag gates the record here. A record is added whenever the
            // parent dish is unprinted, linked to parentItem.Id with a share of 1.
            if (!parentItem.PrintTime.HasValue)
            {
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
                var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, orderDiscounts);

                orderBuilder.RemovedOrderItems.Add(CreateRemovedOrderItem(orderEntry, parentItem.Waiter,
                    orderEntry.GetCookingPlaceType(), orderEntry.GetCookingPlace(),
                    orderBuilder.OrderType, orderPrices, orderTaxes, parentItem.Id, 1, false));
            }

            // The modifier's id is dropped from discount applicability before the modifier is
            // detached from its parent's ChoiceBindingEntries.
            Services.Discounts.RemoveApplicableEntries(orderBuilder, new[] { orderEntry.Id });
            parentItem.ChoiceBindingEntries.Remove(orderEntry);
        }
        #endregion

        #region Оплата доставки
        /// <summary>
        /// Добавляет предварительный платёж по доставке.
        /// </summary>
        /// <param name="orderBuilder">Заказ доставки.</param>
        /// <param name="paymentItem">Предварительная оплата для доставки.</param>
        public void AddPreliminaryPaymentItem(IDeliveryOrderBuilder orderBuilder, IPaymentItem paymentItem)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // Only new, preliminary, non-external items are accepted. External payments go through
            // AddExternalPaymentItem instead.
            if (!paymentItem.IsPreliminary || paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException();
            if (paymentItem.IsExternal)
                throw new InvalidOperationException();

            paymentItem.ValidateCombinable(orderBuilder);

            // An existing payment of the same type and currency replaces nothing if its type
            // supports multiple items. Otherwise it is a candidate to be replaced by the new item.
            var alreadyAddedPrePaymentItems = orderBuilder.GetPaymentItems()
                .Where(item => !item.Type.IsMultipleItemsSupported() && item.IsSameTypeAndCurrency(paymentItem)).ToList();

            // Replacement is allowed only if every candidate has a zero Sum. For example, a
            // same-type prepayment with Sum 0 is swapped out, while one with Sum 100 makes the
            // call throw before anything is removed.
            if (alreadyAddedPrePaymentItems.Any(item => item.Sum != 0m))
                throw new BrarovoException(string.Format(PaymentPageLocalResources.PreliminaryItemAddingWarningFormat, paymentItem.Type));

            // A candidate that NeedProcessToRemove aborts the add. The check runs per item inside
            // the loop, so candidates removed earlier in the loop stay removed when it throws.
            foreach (var item in alreadyAddedPrePaymentItems)
            {
                if (item.NeedProcessToRemove())
                    throw new BrarovoException(string.Format(PaymentPageLocalResources.PreliminaryItemAddingWarningFormat, paymentItem.Type));

                orderBuilder.Payments.Remove(item);
            }

            // An order holds at most one payment categorised as a discount. The check runs after
            // the replaced candidates are gone, so a replaced item of that kind does not block its
            // replacement.
            if (paymentItem.Type.IsCategorisedPaymentAsDiscount())
            {
                if (orderBuilder.Payments.Any(item => item.Type.IsCategorisedPaymentAsDiscount()))
                    throw new BrarovoException(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
            }

            orderBuilder.Payments.Add(paymentItem);
            // A discount-type payment changes the order's totals, so round discounts are re-fixed,
            // but only while the order is NEW. In other statuses the fixed discounts are left as
            // they are.
            if (orderBuilder.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
            {
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
            }
        }

        /// <summary>
        /// Удаляет предварительный платёж по доставке.
        /// </summary>
        /// <param name="orderBuilder">Заказ доставки.</param>
        /// <param name="paymentItem">Предварительная оплата для доставки.</param>
        public void RemovePreliminaryPaymentItem(IDeliveryOrderBuilder orderBuilder, IPaymentItem paymentItem)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // Same status rule as adding, except that the item is not required to be non-external.
            // Removing an item that is not in Payments still runs the refix check below.
            if (!paymentItem.IsPreliminary || paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException();

            orderBuilder.Payments.Remove(paymentItem);

            if (orderBuilder.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
        }
        #endregion

        #region Оплата внешними средствами

        /// <summary>
        /// Добавляет внешний платёж на основе данных пользователя.
        /// </summary>
        /// <param name="orderBuilder">Заказ, по которому отпечатан чек.</param>
        /// <param name="paymentItem">Данные платежа.</param>
        public void AddExternalPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // External items must be new and non-preliminary. An item fiscalized externally must
            // also be processed externally, or the add is refused.
            if (!paymentItem.IsExternal || paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException();
            if (paymentItem.IsPreliminary)
                throw new InvalidOperationException();
            if (paymentItem.IsFiscalizedExternally && !paymentItem.IsProcessedExternally)
                throw new InvalidOperationException();

            paymentItem.ValidateCombinable(orderBuilder);

            // The cheque-combination rules run before the one-categorised-discount rule, so either
            // can reject the item first.
            CheckCanAddExternalPaymentItem(orderBuilder, paymentItem);
            if (paymentItem.Type.IsCategorisedPaymentAsDiscount())
            {
                if (orderBuilder.Payments.Any(item => item.Type.IsCategorisedPaymentAsDiscount()))
                    throw new BrarovoException(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
            }

            orderBuilder.Payments.Add(paymentItem);
            if (orderBuilder.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
            {
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
            }
        }

        private void CheckCanAddExternalPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem)
        {
            // Uses the default cash register unless the group configuration overrides fiscal
            // groups by order type and the order has one. In that case the register configured for
            // that order type is used, which may be null.
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && orderBuilder.OrderType != null)
            {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(orderBuilder.OrderType);
            }

            // No check is made for the first payment of an order, without a register, or when
            // IsOfdVersionHigher10 is false.
            if (orderBuilder.Payments.Count == 0 || cashRegister == null || !cashRegister.IsOfdVersionHigher10)
                return;

            // Discount-type payments and donations may be mixed freely with any payment.
            if (paymentItem.Type.IsDiscount() || paymentItem.DonationInfo != null)
                return;

            var clearPayments = orderBuilder.Payments.GetClearPayments().ToArray();

            // If a prepay is among the existing payments, it must match the new item's PrintCheque
            // value. After that, every existing payment must match it too. For example, an
            // existing payment with PrintCheque true and a new one with false makes the add throw.
            var prepaymentItem = clearPayments.FirstOrDefault(p => p.Prepay);
            if (prepaymentItem != null && prepaymentItem.Type.PrintCheque != paymentItem.Type.PrintCheque)
                throw new ValidationException(PaymentPageLocalResources.WrongPaymentTypeCombination);

            if (paymentItem.Type.PrintCheque)
            {
                if (clearPayments.Any(p => !p.Type.PrintCheque))
                    throw new ValidationException(PaymentPageLocalResources.WrongPaymentTypeCombination);
            }
            else
            {
                if (clearPayments.Any(p => p.Type.PrintCheque))
                    throw new ValidationException(PaymentPageLocalResources.WrongPaymentTypeCombination);
            }
        }

        /// <summary>
        /// Удаляет внешний платёж.
        /// </summary>
        /// <param name="orderBuilder">Заказ, по которому отпечатан чек.</param>
        /// <param name="paymentItem">Удаляемый платёж.</param>
        public void RemoveExternalPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, IPermissionChecker permissionChecker)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if (!paymentItem.IsExternal || paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException();

            // The current user is responsible by default. For externally processed payments,
            // CAN_DELETE_EXTERNAL_PAYMENTS is checked. If that check returns null the method
            // returns without removing anything; otherwise the user from the returned data becomes
            // responsible.
            var responsible = permissionChecker.User;
            if (paymentItem.IsProcessedExternally)
            {
                var substitutionAuthData = permissionChecker.CheckPermission(Permission.CAN_DELETE_EXTERNAL_PAYMENTS, true);
                if (substitutionAuthData == null)
                    return;

                responsible = substitutionAuthData.User;
            }

            // Removal and the discount refix come before the event, so listeners see the order
            // without the payment.
            orderBuilder.Payments.Remove(paymentItem);

            if (orderBuilder.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);

            // The deletion event carries the responsible user chosen above: the permission-checked
            // user for externally processed payments, the current user otherwise.
            Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, responsible);
        }

        /// <summary>
        /// Удаляет внешний платёж.
        /// </summary>
        /// <param name="orderBuilder">Заказ, по которому отпечатан чек.</param>
        /// <param name="paymentItem">Удаляемый платёж.</param>
        public void RemoveExternalPaymentItemForce(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem)
        {
            // Same checks and removal as RemoveExternalPaymentItem, but with no permission check
            // and no deletion event.
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if (!paymentItem.IsExternal || paymentItem.Status != PaymentItemStatus.New)
                throw new InvalidOperationException();

            orderBuilder.Payments.Remove(paymentItem);

            if (orderBuilder.Status == OrderStatus.NEW && paymentItem.Type.IsDiscount())
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
        }

        /// <summary>
        /// Возвращает статус платежа ccpsUnprocessed.
        /// </summary>
        /// <param name="orderBuilder">Заказ, по которому отпечатан чек.</param>
        /// <param name="paymentItem">Удаляемый платёж.</param>
        /// <param name="cafeSession">Кафе-смена.</param>
        /// <param name="token">Объект блокировки.</param>
        public void UnprocessPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, ICafeSession cafeSession, 
            IPermissionChecker permissionChecker, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));


            // Only a Processed item can be cancelled. A new item is removed with the Remove
            // methods instead.
            if (paymentItem.Status != PaymentItemStatus.Processed)
                throw new InvalidOperationException();

            var responsible = permissionChecker.User;
            // The permission rule matches RemoveExternalPaymentItem. A null result from the check
            // leaves the payment processed and returns silently.
            if (paymentItem.IsProcessedExternally)
            {
                var substitutionAuthData = permissionChecker.CheckPermission(Permission.CAN_DELETE_EXTERNAL_PAYMENTS, true);
                if (substitutionAuthData == null)
                    return;

                responsible = substitutionAuthData.User;
            }

            // Cancel gets the lock token, cafe session, responsible user and progress callback.
            // The deletion event follows only for external items, after Cancel returns without
            // throwing.
            paymentItem.Cancel(orderBuilder, token, cafeSession, responsible, changeProgressBarMessage);
            if (paymentItem.IsExternal)
            {
                Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, responsible);
            }
        }

        /// <summary>
        /// Создает платеж для удаленной обработки.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <param name="guestId">Id гостя, на которого осуществлен платеж.</param>
        /// <returns>Платеж для удаленной обработки.</returns>
        public IPaymentItem CreatePaymentItem(IPaymentType paymentType, Guid? guestId)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            // Delegates to the payment type, which builds the item for the given guest. A null
            // guestId is passed through as is.
            return paymentType.GetPaymentItem(guestId);
        }

        /// <summary>
        /// Создает платеж.
        /// </summary>
        /// <param name="paymentType">Тип платежа.</param>
        /// <param name="currencyInfo">Информация о принятой валюте.</param>
        /// <param name="guestId">Id гостя, на которого осуществлен платеж.</param>
        /// <returns>Платеж.</returns>
        public IPaymentItem CreatePaymentItem(ICashPaymentType paymentType, CurrencyInfo currencyInfo, Guid? guestId)
        {
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if (currencyInfo == null)
                throw new ArgumentNullException(nameof(currencyInfo));

            // Delegates to the cash payment type with the accepted currency. Both arguments are
            // required; the guest id may be null.
            return paymentType.GetPaymentItem(currencyInfo, guestId);
        }

        /// <summary>
        /// Создает информацию о пожертвовании.
        /// </summary>
        /// <param name="donationType">Тип пожертвования.</param>
        /// <param name="account">Аккаунт пользователя.</param>
        /// <returns>Информация о пожертвовании.</returns>
        public IDonationInfo CreateDonationInfo(IDonationType donationType, IAccount account)
        {
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            if (account == null)
                throw new ArgumentNullException(nameof(account));
            return new DonationInfo(donationType, account);
        }
        #endregion

        /// <summary>
        /// Product items take the product path. Any other cooking item is cast to
        /// ICompoundOrderItemBuilder, and a type that is neither throws InvalidCastException.
        /// </summary>
        public void ChangeCookingItemAmount(ICookingOrderItemBuilder cookingItem, decimal amount)
        {
            if (cookingItem is IProductOrderItemBuilder productItem)
            {
                ChangeProductItemAmount(productItem, amount);
                return;
            }

            ChangeCompoundItemAmount((ICompoundOrderItemBuilder) cookingItem, amount);
        }

        private void ChangeProductItemAmount(IProductOrderItemBuilder orderItem, decimal amount)
        {
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));

            // The current amount must be non-zero and the new amount positive. Both checks run
            // before anything is changed.
            if (orderItem.Amount == 0)
            {
                throw new ArgumentException("Current order item amount is zero", nameof (orderItem));
            }
            if (amount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Order item amount must be greater than zero.");
            }
            // The old amount is read before the assignment so that the modifiers can be updated
            // against both values.
            var amountOld = orderItem.Amount;

            orderItem.Amount = amount;

            UpdateModifiersAmountOnCookingItemAmountChange(orderItem.ChoiceBindingEntries, amountOld, amount);
        }

        private void ChangeCompoundItemAmount(ICompoundOrderItemBuilder orderItem, decimal amount)
        {
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));
            if (orderItem.GetAmount() == 0)
            {
                throw new ArgumentException("Current order item amount is zero", nameof(orderItem));
            }
            if (amount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Order item amount must be greater than zero.");
            }

            // GetAmount gives the compound item's current amount, read before either component is
            // changed.
            var amountOld = orderItem.GetAmount();
            if (orderItem.SecondaryComponent == null)
            {
                orderItem.PrimaryComponent.Amount = amount;
            }
            else
            {
                // With two components, the new amount is split evenly: an amount of 3 sets each
                // component to 1.5. The secondary component's modifiers are updated against the
                // overall old and new amounts.
                var amountForEach = amount/2;
                orderItem.PrimaryComponent.Amount = amountForEach;
                orderItem.SecondaryComponent.Amount = amountForEach;

                UpdateModifiersAmountOnCookingItemAmountChange(orderItem.SecondaryComponent.Modifiers, amountOld, amount);
            }

            // Common modifiers and the primary component's modifiers are updated in both branches.
            // They use the item's overall amounts, not the per-component half.
            UpdateModifiersAmountOnCookingItemAmountChange(orderItem.CommonModifiers, amountOld, amount);
            UpdateModifiersAmountOnCookingItemAmountChange(orderItem.PrimaryComponent.Modifiers, amountOld, amount);
        }
    }
}
