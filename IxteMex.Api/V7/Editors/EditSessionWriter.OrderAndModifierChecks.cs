/*
 * Validates the orders and delivery orders changed in the current edit session, read from
 * context.CachedEntities, and throws ConstraintViolationException at the first rule broken. Each
 * public-facing check walks ChangedOrders, ChangedDeliveryOrders or both and hands every builder
 * to a static per-entity check. The rules cover guest counts, delivery status against confirm and
 * actual times, order type against address and courier, non-empty open deliveries, compound
 * primary components, and modifier amounts. For modifiers, simple and group bindings are checked
 * against the chosen amounts, normalised per unit of the parent item unless a binding says
 * otherwise. None of these checks changes the entities they read.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.Framework;
using IxteMexApiV7::IxteMex.Api.Attributes.JetBrains;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V7.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        private void CheckOrdersHaveGuests()
        {
            // Regular and delivery orders share IBaseOrderBuilder, so both lists are checked by
            // the same rule in one pass.
            context.CachedEntities.ChangedOrders
                .Concat(context.CachedEntities.ChangedDeliveryOrders)
                .ForEach(CheckOrderHasGuests);
        }

        private static void CheckOrderHasGuests(IBaseOrderBuilder order)
        {
            // An order with zero guests is rejected outright, whatever its InitialGuestsAmount.
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException($"Order #{order.Number} ({order.Id}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.");
            }
            // InitialGuestsAmount caps the added guests: with an estimate of 2 and 3 guests added
            // this throws, while 2 guests against an estimate of 4 passes.
            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException("Estimated guests count {0} is less than added guests count {1}.", order.InitialGuestsAmount, order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders
                .ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        private static void CheckDeliveryStatusAndTimeConstraints([NotNull] IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrder == null)
                throw new ArgumentNullException(nameof(deliveryOrder));

            // A closed delivery skips every time check below, so it may carry or lack confirm and
            // actual times freely.
            if (deliveryOrder.Delivery.Status == DeliveryStatus.Closed)
                return;

            // Every status past Unconfirmed, Closed excepted, needs a confirm time; together with
            // the next block this ties ConfirmTime.HasValue exactly to whether the delivery is
            // confirmed.
            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
            {
                if (!deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should be specified for confirmed delivery {0}.", deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
            {
                if (deliveryOrder.Delivery.ConfirmTime.HasValue)
                {
                    throw new ConstraintViolationException("Confirm time should not be specified for unconfirmed delivery {0}.", deliveryOrder.Id);
                }
            }

            // This relies on the numeric order of DeliveryStatus: Delivered and every later value
            // except Closed, which returned earlier, must carry an actual time, and every earlier
            // value must not.
            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Delivered)
            {
                if (!deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should be specified for delivered delivery {0}.", deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status < DeliveryStatus.Delivered)
            {
                if (deliveryOrder.Delivery.ActualTime.HasValue)
                {
                    throw new ConstraintViolationException("Actual deliver time should not be specified for not delivered delivery {0}.", deliveryOrder.Id);
                }
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes()
        {
            context.CachedEntities.ChangedDeliveryOrders
                .ForEach(CheckDeliveryPropertyAndOrderType);
        }

        private void CheckDeliveryPropertyAndOrderType([NotNull] IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrder == null)
                throw new ArgumentNullException(nameof(deliveryOrder));

            // A missing order type fails first, because both service-type checks below read it.
            IOrderType orderType = deliveryOrder.OrderType;

            if (orderType == null)
            {
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }

            // Only courier deliveries require an address; service types other than courier and
            // pickup get no address or courier check here.
            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier)
            {
                if (deliveryOrder.Delivery.Address == null)
                {
                    throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
                }
            }

            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryPickup)
            {
                if (deliveryOrder.Delivery.Address != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have address.", deliveryOrder.Id);
                }

                if (deliveryOrder.Delivery.Courier != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have courier.", deliveryOrder.Id);
                }
            }

            // Only deliveries in an open status must have items, so a delivery in a status that is
            // not open may be left empty.
            if (deliveryOrder.Status.IsOpenStatus() && deliveryOrder.Items.IsEmpty())
            {
                throw new ConstraintViolationException($"Delivery #{deliveryOrder.Number} ({deliveryOrder.Id}) doesn't have items. Add some product, because empty deliveries don't make sense.");
            }
        }

        private void CheckCompoundItemsHavePrimaryComponents()
        {
            // Compound items of both order kinds are collected in one flat sequence and each is
            // passed to CheckPrimaryComponent with the flag set to true.
            context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders)
                .SelectMany(order => order.Items)
                .OfType<ICompoundOrderItemBuilder>()
                .ForEach(compoundItem => CheckPrimaryComponent(compoundItem, true));
        }

        private void CheckModifiers()
        {
            // For each order the mandatory-modifier rules run before the duplicate check, so an
            // order failing both reports only the mandatory failure.
            foreach (var order in context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders))
            {
                CheckMandatoryModifiers(order);
                CheckDuplicatedModifiers(order);
            }
        }

        private static void CheckMandatoryModifiers([NotNull] IBaseOrderBuilder order)
        {
            // Deleted items are ignored, and only cooking items can hold modifiers to check.
            var products = order.Items
                .OfType<ICookingOrderItemBuilder>()
                .Where(x => !x.IsDeleted());

            foreach (var item in products)
            {
                CheckMandatorySimpleModifiers(item);
                CheckMandatoryGroupModifiers(item);
            }
        }

        private static void CheckMandatorySimpleModifiers([NotNull] ICookingOrderItemBuilder item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            // A product item is checked against its own simple bindings and amount, then the
            // method returns so the compound branch is not tried.
            var productItem = item as IProductOrderItemBuilder;
            if (productItem != null)
            {
                CheckMandatorySimpleModifiers(productItem.ChoiceBindingEntries, productItem.FixedSimpleModifiers, productItem.Amount, productItem.Dish);
                return;
            }

            var compoundItem = item as ICompoundOrderItemBuilder;
            if (compoundItem != null)
            {
                // Common modifiers are measured against the whole compound amount, while each
                // component's own modifiers are measured against that component's amount; both use
                // the splittable bindings and the primary dish stands for the compound in the
                // common check.
                CheckMandatorySimpleModifiers(compoundItem.CommonModifiers, compoundItem.FixedCommonSimpleModifiers, compoundItem.GetAmount(), compoundItem.PrimaryComponent.Dish);
                CheckMandatorySimpleModifiers(compoundItem.PrimaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.PrimaryComponent.Amount, compoundItem.PrimaryComponent.Dish);
                // A compound item may have no secondary component, in which case only the primary
                // half is checked.
                if (compoundItem.SecondaryComponent != null)
                {
                    CheckMandatorySimpleModifiers(compoundItem.SecondaryComponent.Modifiers, compoundItem.FixedSplittableSimpleModifiers, compoundItem.SecondaryComponent.Amount, compoundItem.SecondaryComponent.Dish);
                }
            }

        }

        private static void CheckMandatorySimpleModifiers([NotNull] IList<IChoiceBindingEntryBuilder> modifiers,
            [NotNull] IList<IFixedSimpleChoiceBinding> simpleBindings,
            decimal parentAmount,
            [NotNull] IProduct dish)
        {
            // Simple modifiers are the entries with no parent group; entries under a group are
            // handled by CheckMandatoryGroupModifiers.
            var allowedSimpleModifiers = modifiers.Where(modifier =>
                    modifier.ParentGroupModifer == null
                    && !modifier.IsDeleted())
                .ToList();

            // When fiscal group override is set to cooking place type, bindings whose cooking
            // place type differs from the dish's are exempt from both checks below.
            var isAllowFiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;

            foreach (var simpleBinding in simpleBindings)
            {
                // All entries for the bound product are gathered, so several entries of the same
                // modifier are summed together.
                var bindedModefiers = allowedSimpleModifiers.Where(x => x.Dish == simpleBinding.Product).ToList();
                // A binding with MinimumAmount above zero and no entry at all is reported as
                // missing rather than as an out-of-range amount.
                if (simpleBinding.MinimumAmount > 0
                    && !bindedModefiers.Any()
                    && !(simpleBinding.CookingPlaceType != dish.CookingPlaceType && isAllowFiscalGroupOverrideTypeCookingPlaceType))
                {
                    throw new ConstraintViolationException("Mandatory simple modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                        simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, dish.Name, dish.Id);
                }

                // Dependent amounts are per unit of the parent: 4 units of a modifier on a parent
                // amount of 2 give 2, which fails a binding with maximum 1. A parentAmount of zero
                // makes this decimal division throw DivideByZeroException.
                var amount = simpleBinding.AmountIndependentOfParentAmount
                    ? bindedModefiers.Sum(x => x.Amount)
                    : bindedModefiers.Sum(x => x.Amount) / parentAmount;

                if ((amount < simpleBinding.MinimumAmount) || (amount > simpleBinding.MaximumAmount))
                {
                    // The same cooking-place exemption as the missing check: the range error is
                    // raised unless the binding's cooking place type differs from the dish's while
                    // the override flag is on.
                    if (!(!(simpleBinding.CookingPlaceType == dish.CookingPlaceType) && isAllowFiscalGroupOverrideTypeCookingPlaceType))
                    {
                        throw new ConstraintViolationException("Order item modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                                            simpleBinding.Product.Name, simpleBinding.Product.Id, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, amount, dish.Name, dish.Id);
                    }
                }
            }
        }

        private static void CheckMandatoryGroupModifiers([NotNull] ICookingOrderItemBuilder item)
        {
            var productItem = item as IProductOrderItemBuilder;
            if (productItem != null)
            {
                CheckMandatoryGroupModifiers(productItem.ChoiceBindingEntries, productItem.FixedGroupModifiers, productItem.Amount, productItem.Dish);
                return;
            }

            var compoundItem = item as ICompoundOrderItemBuilder;
            if (compoundItem != null)
            {
                // Compound items delegate their group rules to CheckCompoundOrderItem, which
                // returns a description of the violations; a null or empty result means the item
                // passed.
                var constraintViolationDetails = compoundItem.CheckCompoundOrderItem(
                    compoundItem.FixedCommonGroupModifiers.AsReadOnly(),
                    compoundItem.FixedSplittableGroupModifiers.AsReadOnly());

                if (!constraintViolationDetails.IsNullOrEmpty())
                {
                    throw new ConstraintViolationException("Compound product “{0}” ({1}) has invalid modifier amount: {2}", compoundItem.PrimaryComponent.Dish.Name, compoundItem.PrimaryComponent.Dish.Id, constraintViolationDetails);
                }
            }
        }

        private static void CheckMandatoryGroupModifiers([NotNull] ICollection<IChoiceBindingEntryBuilder> modifiers,
            [NotNull] IEnumerable<IFixedGroupChoiceBinding> groupBindings,
            decimal parentAmount,
            [NotNull] IProduct dish)
        {
            // The override flag is read once per call and reused for every group binding below.
            var isAllowFiscalGroupOverrideTypeCookingPlaceType = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE;
            foreach (var fixedGroupModifier in groupBindings)
            {
                // Each entry under the group is normalised by its own
                // IsAmountIndependentOfParentAmount, so one group can mix per-item and per-unit
                // amounts in a single sum.
                var pairs = modifiers
                    .Where(modifier => modifier.ParentGroupModifer == fixedGroupModifier.ProductGroup && !modifier.IsDeleted())
                    .Select(modifier => new
                    {
                        Modifier = modifier,
                        Amount = modifier.IsAmountIndependentOfParentAmount() ? modifier.Amount : modifier.Amount / parentAmount
                    })
                    .ToList();

                // With parent amount 2 and two dependent entries of 2 and 4, the group amount is 1
                // + 2 = 3, which fails a group limited to 1 through 2.
                var amount = pairs.Sum(childModifier => childModifier.Amount);

                if (amount < fixedGroupModifier.MinimumAmount || amount > fixedGroupModifier.MaximumAmount)
                {
                    // The group range error is waived only when the override flag is on and at
                    // least one child binding belongs to a different cooking place type than the
                    // dish.
                    if (!(isAllowFiscalGroupOverrideTypeCookingPlaceType && fixedGroupModifier.ChildBindings.Any(x => x.CookingPlaceType != dish.CookingPlaceType)))
                    {
                        throw new ConstraintViolationException("Order item modifier “{0}” ({1}) in product “{5}” ({6}) has invalid group amount: min = {2}, max = {3}, actual = {4}. Ensure that interconnected product and modifier changes are in the same edit session.",
                            fixedGroupModifier.ProductGroup.Name, fixedGroupModifier.ProductGroup.Id, fixedGroupModifier.MinimumAmount, fixedGroupModifier.MaximumAmount, amount, dish.Name, dish.Id);
                    }
                }

                // Under the override, child bindings from other cooking place types are skipped
                // entirely; without it every child binding is checked.
                foreach (var childBinding in fixedGroupModifier.ChildBindings.Where(childBinding => !isAllowFiscalGroupOverrideTypeCookingPlaceType || dish.CookingPlaceType == childBinding.CookingPlaceType))
                {
                    // Child entries are matched by product among the group's already-normalised
                    // pairs, so their amounts use the same per-unit scale as the group total.
                    var childPairs = pairs.Where(x => x.Modifier.Dish == childBinding.Product).ToList();

                    // A mandatory child with no entry is reported as missing before its amount
                    // range is tested.
                    if (childBinding.MinimumAmount > 0 && !childPairs.Any())
                    {
                        throw new ConstraintViolationException("Mandatory child modifier “{0}” ({1}) with minimum amount {2} is missing in product “{3}” ({4}). Mandatory modifier should have been added within the same edit session.",
                           childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, dish.Name, dish.Id);
                    }

                    var childAmount = childPairs.Sum(x => x.Amount);
                    // Each child must also stay within its own bounds, even when the group total
                    // is already valid.
                    if (childAmount < childBinding.MinimumAmount || childAmount > childBinding.MaximumAmount)
                    {
                        throw new ConstraintViolationException("Сhild modifier “{0}” ({1}) has invalid amount in product “{5}” ({6}): min = {2}, max = {3}, actual = {4}.",
                            childBinding.Product.Name, childBinding.Product.Id, childBinding.MinimumAmount, childBinding.MaximumAmount, childAmount, dish.Name, dish.Id);
                    }
                }
            }
        }
    }
}
