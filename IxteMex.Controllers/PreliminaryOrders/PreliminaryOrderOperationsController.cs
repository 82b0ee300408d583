/*
 * Converts a stored preliminary order into a regular order. It checks each product and modifier
 * against the current menu filter, size scale and modifier bindings, and asks the user whether to
 * go on when some items would be dropped. The remaining items go to the order's first guest, the
 * order is saved, and the preliminary order is then deleted. One entry point finds or creates the
 * target order itself and then opens it. The other writes into an order the caller already holds
 * under a lock token. Both share ConvertItems, which builds items through ConvertProductItem and
 * ConvertModifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.PreliminaryOrders
{
    internal sealed class PreliminaryOrderOperationsController : OperationsController, IPreliminaryOrderOperationsController
    {
        /// <summary>
        /// Picks or creates the target order, converts the items into it and then opens it. It
        /// returns without changing anything when no table is chosen, when the user declines the
        /// item-problem prompt, or when no order can be obtained. In each of those cases the
        /// preliminary order is kept.
        /// </summary>
        public void ConvertPreliminaryOrderAndNavigate(IPreliminaryOrder preliminaryOrder)
        {
            if (preliminaryOrder == null)
            {
                throw new ArgumentNullException("preliminaryOrder");
            }
            if (preliminaryOrder.Deleted)
            {
                throw new ArgumentException("Preliminary order must be nondeleted.", "preliminaryOrder");
            }

            // In the fast-food routine this is the default table. Otherwise it comes from a
            // selection popup, and a null result ends the conversion.
            var tables = GetOrderTable();
            if (tables == null)
            {
                return;
            }

            // Items are filtered against the terminal's section rather than the table's section
            // when the terminal menu is enabled (see CreateFilter).
            var filter = CreateFilter(tables.Section.RestaurantSection);

            // Conversion runs before any order is obtained or created, so declining the prompt
            // leaves no new order behind.
            var items = ConvertItems(preliminaryOrder, tables.Section.RestaurantSection, filter);
            if (items == null)
            {
                return;
            }

            // The lock holder is disposed when this block ends, after OpenOrder has been given its
            // locked objects.
            using (var lockedOrder = GetOrder(tables))
            {
                if (lockedOrder == null)
                {
                    return;
                }

                var orderBuilder = lockedOrder.Target;

                // A null origin name leaves the order's existing origin name unchanged.
                if (preliminaryOrder.OriginName != null)
                {
                    orderBuilder.OriginName = preliminaryOrder.OriginName;
                }

                // Every converted item is assigned to the first guest. First() throws if the order
                // has no guests.
                var guest = orderBuilder.Guests.First();

                items.ForEach(item => item.GuestId = guest.Id);

                items.ForEach(orderItem => Services.Orders.AddItem(orderBuilder, orderItem));

                // Items are added to the builder first. A base order is then built from the
                // builder, saved under the held locks, and fed back into the builder through
                // Update.
                var baseOrder = orderBuilder.ToBaseOrder();

                baseOrder.Save(lockedOrder.LockedObjects);
                lockedOrder.Target.Update(baseOrder);

                // Deletion comes after the save, so an exception from Save leaves the preliminary
                // order in place.
                Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);

                // The saved order is looked up again by id so that the order screen gets the
                // opened-order model.
                var orderInfoModel = ModelFactory.AllOrders.GetOpenedOrderInfoById(lockedOrder.Target.Id);
                Controllers.GetOrderOperations().OpenOrder(orderInfoModel, lockedOrder.LockedObjects);
            }
        }

        /// <summary>
        /// Same conversion as ConvertPreliminaryOrderAndNavigate, but into an order and lock token
        /// supplied by the caller. It uses the target order's own product filter, does not
        /// navigate, and refreshes the AllOrders cache with the saved order. Declining the
        /// item-problem prompt returns with nothing changed.
        /// </summary>
        public void ConvertPreliminaryOrder(IPreliminaryOrder preliminaryOrder, IOrderModel targetOrder, ILockedObjectsToken token)
        {
            if (preliminaryOrder == null)
            {
                throw new ArgumentNullException("preliminaryOrder");
            }
            if (preliminaryOrder.Deleted)
            {
                throw new ArgumentException("Preliminary order must be nondeleted.", "preliminaryOrder");
            }
            if (targetOrder == null)
            {
                throw new ArgumentNullException("targetOrder");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }

            var productFilter = ModelFactory.GetProductFilter(targetOrder);
            var items = ConvertItems(preliminaryOrder, targetOrder.Section.RestaurantSection, productFilter);

            if (items == null)
            {
                return;
            }

            var orderBuilder = targetOrder.Builder;

            if (preliminaryOrder.OriginName != null)
            {
                orderBuilder.OriginName = preliminaryOrder.OriginName;
            }

            var guest = orderBuilder.Guests.First();
            items.ForEach(item => item.GuestId = guest.Id);

            items.ForEach(orderItem => Services.Orders.AddItem(orderBuilder, orderItem));

            var baseOrder = orderBuilder.ToBaseOrder();

            baseOrder.Save(token);
            ModelFactory.AllOrders.AddOrUpdateOrder(baseOrder);

            Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);
        }

        /// <summary>
        /// Reason a product is dropped during modifier conversion. NotExist means a modifier on the
        /// preliminary item has no matching binding on the product. InvalidAmount means an amount
        /// is out of its limits or a required modifier is missing.
        /// </summary>
        private enum ModifierProblem
        {
            NotExist,
            InvalidAmount
        }

        /// <summary>
        /// In the fast-food routine it reuses an existing empty order or creates a default one.
        /// Otherwise it adds a new order on the chosen tables. Returns null when no order can be
        /// obtained.
        /// </summary>
        private static ILockHolder<IBaseOrderBuilder> GetOrder(TableModelsList tables)
        {
            if (Routine == CashServerRoutine.FastFood)
            {
                // Only empty opened orders without an origin name are reused. Orders whose entity
                // cannot be found or whose silent lock fails are skipped, and the first one that
                // locks is returned.
                foreach (var openedOrder in ModelFactory.AllOrders.CurrentOpenedOrders.Where(o => o.IsEmpty && o.OriginName == null))
                {
                    var baseOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(openedOrder.Id);
                    if (baseOrder == null)
                    {
                        continue;
                    }

                    var lockHolder = baseOrder.GetNewLockSilent().WrapWith(baseOrder.Builder);
                    if (lockHolder.IsSuccessLock)
                    {
                        return lockHolder;
                    }
                }

                // When no reusable order exists, a default fast-food order is created with the
                // section's order type for new regular orders. If no type is available, it returns
                // null.
                var orderTypeMaybe = Controllers.GetOrderOperations().GetOrderTypeForNewRegularOrder(tables.Section.RestaurantSection);
                if (orderTypeMaybe.IsEmpty)
                {
                    return null;
                }

                return ModelFactory.AllOrders.CreateDefaultFastFoodOrder(orderTypeMaybe.Value, null, null, -1);
            }

            // Outside fast food, a new order with one guest is added to the selected tables. A
            // null result stops the conversion.
            var order = Controllers.GetOrderOperations().TryAddOrder(tables, null, -1, 1 /* guests count */, false, true, Profiler.Empty);
            if (order == null)
            {
                return null;
            }

            // The lock from TryAddOrder is rewrapped so that the holder exposes the order's
            // builder as its target.
            return order.WrapWith(order.Target.Builder);
        }

        /// <summary>
        /// Builds order items for every product that passes the menu filter, the size check and the
        /// modifier check, and collects the failing products by reason. Returns null only when
        /// problems exist and the user answers No. Otherwise it returns the valid items, which may
        /// be an empty list.
        /// </summary>
        private static ICollection<IRootOrderItemBuilder> ConvertItems(IPreliminaryOrder preliminaryOrder, IRestaurantSection section, IProductTreeFilter filter)
        {
            var orderItems = new List<IRootOrderItemBuilder>();

            var hiddenProducts = new List<IProductModel>();
            var productsWithNotExistingModifiers = new List<IProductModel>();
            var productsWithInvalidAmountModifiers = new List<IProductModel>();

            var productModelsCache = ModelFactory.AllProducts;

            foreach (var productItem in preliminaryOrder.Products)
            {
                // The product model is taken from the shared products cache by the dish id and is
                // used both for the filter and for the problem message.
                var productModel = productModelsCache.GetProduct(productItem.Dish.Id);
                if (!filter.Check(productModel))
                {
                    hiddenProducts.Add(productModel);
                    continue;
                }

                var productScale = productItem.Dish.Scale;
                var productSize = productItem.ProductSize;
                // Size must match the dish scale. No scale and no size passes. No scale with a
                // size is rejected. A scale with no size is rejected. A scale whose available
                // sizes, after excluding the dish's disabled sizes, do not contain the item's size
                // is rejected. Rejected products are reported as hidden.
                if (productScale == null && productSize != null || productScale != null && (productSize == null || !productScale.GetAvailableSizes(productItem.Dish.DisabledSizes).Contains(productSize)))
                {
                    hiddenProducts.Add(productModel);
                    continue;
                }

                // The order item is created before its modifiers are checked. If ConvertModifiers
                // reports a problem, the item is discarded and never added to the result.
                var orderItem = ConvertProductItem(productItem, section);
                ConvertModifiers(orderItem, productItem).Case(modifiers =>
                    {
                        modifiers.ForEach(orderItem.ChoiceBindingEntries.Add);
                        orderItems.Add(orderItem);
                    },
                    problem =>
                    {
                        if (problem == ModifierProblem.NotExist)
                        {
                            productsWithNotExistingModifiers.Add(productModel);
                        }
                        else
                        {
                            productsWithInvalidAmountModifiers.Add(productModel);
                        }
                    });
            }

            // Any single problem in any of the three lists triggers the confirmation prompt.
            var anyProblems = hiddenProducts.Any()
                              || productsWithNotExistingModifiers.Any()
                              || productsWithInvalidAmountModifiers.Any();

            if (anyProblems)
            {
                var message = CreateItemsProblemMessage(hiddenProducts, productsWithNotExistingModifiers, productsWithInvalidAmountModifiers);

                // Answering Yes keeps only the items that converted cleanly. Answering No aborts
                // the conversion.
                if (!MessageBox.ShowYesNo(message, PreliminaryOrdersLocalResources.ConvertPreliminaryOrderMessageTitle, null, null))
                {
                    return null;
                }
            }

            return orderItems;
        }

        /// <summary>
        /// Builds the prompt text. It has up to three sections in a fixed order (hidden products,
        /// missing modifiers, invalid modifier amounts), and each appears only if its list is
        /// non-empty. Every section is followed by a blank line, and the text ends with the
        /// question. For example, two hidden products give a header formatted with count 2 and its
        /// plural word forms, followed by lines numbered 1 and 2.
        /// </summary>
        private static string CreateItemsProblemMessage(List<IProductModel> productsNotInMenu, List<IProductModel> productsWithNotExistingModifiers, List<IProductModel> productsWithInvalidAmountModifiers)
        {
            var sb = new System.Text.StringBuilder();

            Action<List<IProductModel>, string> addProblemMessage = (problemProducts, problemMessageTemplate) =>
            {
                if (problemProducts.IsEmpty())
                {
                    return;
                }

                // The template receives three values: the count, then the item word and the
                // correspond word in the plural form chosen for that count.
                sb.AppendFormat(
                    problemMessageTemplate,
                    problemProducts.Count,
                    problemProducts.Count.SelectWordFormAccordingToCount(PreliminaryOrdersLocalResources.ItemWordPluralForms),
                    problemProducts.Count.SelectWordFormAccordingToCount(PreliminaryOrdersLocalResources.CorrespondWordPluralForms))
                    .AppendLine();

                for (var i = 0; i < problemProducts.Count; i++)
                {
                    sb.AppendFormat(
                        PreliminaryOrdersLocalResources.ItemNameWithNumberTemplate,
                        i + 1,
                        problemProducts[i].Name)
                        .AppendLine();
                }
                sb.AppendLine();
            };

            addProblemMessage.Invoke(productsNotInMenu, PreliminaryOrdersLocalResources.InvalidItemsErrorMessageTemplate);
            addProblemMessage.Invoke(productsWithNotExistingModifiers, PreliminaryOrdersLocalResources.ItemsWithNotExistingModifiersErrorMessageTemplate);
            addProblemMessage.Invoke(productsWithInvalidAmountModifiers, PreliminaryOrdersLocalResources.ItemsWithModifiersWithInvalidAmountErrorMessageTemplate);

            sb.Append(PreliminaryOrdersLocalResources.ConvertationWithoutSomeItemsQuestion);

            return sb.ToString();
        }

        /// <summary>
        /// Checks every modifier of the preliminary product against the product's fixed bindings.
        /// It returns Left with the new binding entries only if all checks pass, and Right with the
        /// first problem found otherwise. No entries are built until every check has succeeded.
        /// </summary>
        private static Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem> ConvertModifiers(IProductOrderItemBuilder target, PreliminaryOrderProductItem sourceProduct)
        {
            // Non-child modifiers are full-outer-joined with the fixed simple bindings by dish and
            // product. Each pair may lack either side.
            var childModifierItemsWithBindings = sourceProduct.Modifiers.Where(m => !m.IsChildModifier).FullOuterJoin(target.FixedSimpleModifiers, m => m.Dish, m => m.Product).ToList();
            foreach (var pair in childModifierItemsWithBindings)
            {
                var bindingMaybe = pair.Second;
                // A modifier with no binding on the product means the modifier no longer exists
                // for it.
                if (bindingMaybe.IsEmpty)
                {
                    return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.NotExist);
                }
                var binding = bindingMaybe.Value;

                // A binding with no modifier is acceptable only when its minimum amount is zero.
                // Otherwise a required modifier is missing.
                if (pair.First.IsEmpty)
                {
                    if (binding.MinimumAmount > 0)
                    {
                        return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                    }
                    continue;
                }
                var modifierItem = pair.First.Value;

                // A modifier amount must lie within the binding's minimum and maximum. When the
                // amount depends on the parent, the product amount times the modifier amount must
                // not exceed 98999.901. For example, a product amount of 10 and a modifier amount
                // of 10000 gives 100000, which is rejected.
                if (modifierItem.Amount < binding.MinimumAmount ||
                    modifierItem.Amount > binding.MaximumAmount ||
                    !binding.AmountIndependentOfParentAmount && sourceProduct.Amount * modifierItem.Amount > 98999.901m)
                {
                    return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                }
            }

            // Child modifiers are grouped by their dish's parent group, and the groups are
            // full-outer-joined with the fixed group bindings by product group.
            var childModifierGroupsWithBindings = sourceProduct.Modifiers.Where(m => m.IsChildModifier).ToLookup(m => m.Dish.Parent).FullOuterJoin(target.FixedGroupModifiers, m => m.Key, m => m.ProductGroup).ToList();
            var childChildModifierItemsWithBindingsWithGrouping = new List<Triplet<PreliminaryOrderModifierItem, IFixedChildChoiceBinding, IFixedGroupChoiceBinding>>();
            foreach (var pair in childModifierGroupsWithBindings)
            {
                var bindingMaybe = pair.Second;
                if (bindingMaybe.IsEmpty)
                {
                    return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.NotExist);
                }
                var binding = bindingMaybe.Value;

                if (pair.First.IsEmpty)
                {
                    if (binding.MinimumAmount > 0)
                    {
                        return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                    }
                    continue;
                }
                var groupItem = pair.First.Value;

                // The whole group is limited by the sum of its children. For example, with a group
                // minimum of 1 and maximum of 3, children of 2 and 2 sum to 4 and are rejected,
                // even though each child may be valid alone.
                var childModifiersAmount = groupItem.Sum(m => m.Amount);
                if (childModifiersAmount < binding.MinimumAmount ||
                    childModifiersAmount > binding.MaximumAmount)
                {
                    return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                }

                // Inside a group, each child modifier is joined with the group's child bindings by
                // dish and product. The same missing-binding, required-binding and amount rules
                // apply as for simple modifiers.
                foreach (var m in groupItem.FullOuterJoin(binding.ChildBindings, m => m.Dish, m => m.Product))
                {
                    var childBindingMaybe = m.Second;
                    if (childBindingMaybe.IsEmpty)
                    {
                        return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.NotExist);
                    }
                    var childBinding = childBindingMaybe.Value;

                    var childModifierItemMaybe = m.First;
                    if (childModifierItemMaybe.IsEmpty)
                    {
                        if (childBinding.MinimumAmount > 0)
                        {
                            return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                        }
                        continue;
                    }
                    var childModifierItem = childModifierItemMaybe.Value;

                    if (childModifierItem.Amount < childBinding.MinimumAmount ||
                        childModifierItem.Amount > childBinding.MaximumAmount ||
                        !childBinding.AmountIndependentOfParentAmount && sourceProduct.Amount * childModifierItem.Amount > 98999.901m)
                    {
                        return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateRight(ModifierProblem.InvalidAmount);
                    }

                    // The group binding is kept next to each child so that the entry can later
                    // carry the group's product group and rank.
                    childChildModifierItemsWithBindingsWithGrouping.Add(Tuples.Triplet(childModifierItem, childBinding, binding));
                }
            }

            // Entries are built lazily and only materialised by ToList after all checks have
            // passed. Simple-modifier entries come before group-child entries.
            var childModifierItemEntryBuilders = childModifierItemsWithBindings.Where(p => p.First.HasValue).Select(p => ConvertModifierItem(p.First.Value, p.Second.Value, sourceProduct.Amount));
            var childChildModifierItemEntryBuilders = childChildModifierItemsWithBindingsWithGrouping.Select(p => ConvertModifierItem(p.First, p.Second, p.Third, sourceProduct.Amount));

            return Either<ICollection<IChoiceBindingEntryBuilder>, ModifierProblem>.CreateLeft(
                childModifierItemEntryBuilders.Concat(childChildModifierItemEntryBuilders).ToList()
                );
        }

        /// <summary>
        /// Creates a product item with a fresh id for the dish in the given section. It copies the
        /// amount and size, and records the current user as the waiter.
        /// </summary>
        private static IProductOrderItemBuilder ConvertProductItem(PreliminaryOrderProductItem productItem, IRestaurantSection section)
        {
            var newProductOrderItem = Services.Orders.GetNewProductOrderItem(Guid.NewGuid(), productItem.Dish, section, null, null, false, null);

            newProductOrderItem.Amount = productItem.Amount;
            newProductOrderItem.ProductSize = productItem.ProductSize;
            newProductOrderItem.Waiter = CurrentUser;

            return newProductOrderItem;
        }

        private static IChoiceBindingEntryBuilder ConvertModifierItem(PreliminaryOrderModifierItem modifierItem, IFixedSimpleChoiceBinding choiceBinding, decimal parentAmount)
        {
            var entryBuilder = Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), choiceBinding, false);
            // A parent-dependent amount is scaled by the product amount. For example, a parent
            // amount of 3 and a modifier amount of 2 give 6, while an independent binding keeps 2.
            entryBuilder.Amount = choiceBinding.AmountIndependentOfParentAmount ? modifierItem.Amount : parentAmount * modifierItem.Amount;

            return entryBuilder;
        }

        private static IChoiceBindingEntryBuilder ConvertModifierItem(PreliminaryOrderModifierItem modifierItem, IFixedChildChoiceBinding childChoiceBinding, IFixedGroupChoiceBinding groupChoiceBinding, decimal parentAmount)
        {
            // Unlike the simple variant, the entry also receives the group's product group and
            // rank from the group binding.
            var entryBuilder = Services.Orders.GetNewChoiceBindingEntry(Guid.NewGuid(), childChoiceBinding, groupChoiceBinding.ProductGroup, groupChoiceBinding.Rank, false);
            entryBuilder.Amount = childChoiceBinding.AmountIndependentOfParentAmount ? modifierItem.Amount : parentAmount * modifierItem.Amount;

            return entryBuilder;
        }

        /// <summary>
        /// Fast food always uses the default table wrapped in a list. Otherwise the user picks
        /// tables in a popup that starts with none preselected.
        /// </summary>
        private static TableModelsList GetOrderTable()
        {
            if (Routine == CashServerRoutine.FastFood)
            {
                var models = new TableModelsList(ModelFactory.GetTable(Services.Orders.GetDefaultTable()));
                return models;
            }

            var tables = ViewManager.ShowTableSelectionPopup(Enumerable.Empty<ITableModel>());
            return tables;
        }

        /// <summary>
        /// The terminal's local section replaces the given section when the group config enables
        /// the terminal menu and a section is found. In all other cases the given section is used.
        /// </summary>
        private static IProductTreeFilter CreateFilter(IRestaurantSection section)
        {
            IRestaurantSection terminalSection = null;
            if (Services.Config.Group.Current.UseTerminalMenu)
            {
                terminalSection = Services.LocalDevices.GetSectionForLocalTerminal();
            }

            var filter = ModelFactory.GetProductFilter(terminalSection ?? section);
            return filter;
        }
    }
}
