/*
 * Adds a combo to an order inside an edit session, and checks the request at two stages before the
 * combo is created. CheckEntityStubs and PreCheckArguments look at the raw client stubs.
 * WriteChanges then turns those stubs into server builders through EditSessionWriter, runs
 * CheckArguments, calls Apply, stores the result under the action index and marks the order as
 * changed. A combo specification can come from the card service, or from the server's RMS combo
 * definitions when ProgramId is Guid.Empty. The RMS specification decides item validation and,
 * when the price is zero, an automatic price.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;

using IComboDefinition = Brarovo.CashServer.Services.Data.IComboDefinition;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using ComboGroupIdAndName = IxteMexApiV9::IxteMex.Api.Data.Orders.ComboGroupIdAndName;

namespace IxteMex.Api.V9.Editors.Actions
{
    /// <summary>
    /// Each instance describes one requested combo addition; its properties hold client-side stubs
    /// that WriteChanges resolves into server-side builder entities.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderCombo : IEditActionBase
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public int Amount { get; set; }
        public decimal Price { get; set; }
        public System.Guid SourceActionId { get; set; }
        public System.Guid ProgramId { get; set; }
        /// <summary>
        /// Keys identify the combo group by id and name, and each value is the cooking item that
        /// fills that group; CheckArguments requires every such item to already exist in the order.
        /// </summary>
        public IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> ComboItems { get; set; }
        public IOrderStub Order { get; set; }
        public IOrderGuestItemStub Guest { get; set; }
        /// <summary>
        /// Optional; when null, no size is passed to GetNewCombo and price-list keys use a null
        /// size id.
        /// </summary>
        public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only an order stub that is already an IEntity yields an id to lock; a new-order stub
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
                yield return order.Id;
        }

        /// <summary>
        /// No permission is demanded up front; the stop-list permission is checked later in
        /// CheckArguments, and only when the strict stop list is on.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// The null checks come first because the private overload enumerates ComboItems with Any,
        /// which would fail on a null dictionary.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (ComboItems == null)
                throw new ArgumentNullException("AddOrderCombo.ComboItems");
            if (Order == null)
                throw new ArgumentNullException("AddOrderCombo.Order");
            if (Guest == null)
                throw new ArgumentNullException("AddOrderCombo.Guest");
            // Resolves to the private instance overload, since the interface method is an explicit
            // implementation and cannot be called through this.
            this.PreCheckArguments(Id, Name, Amount, Price, SourceActionId, ProgramId, ComboItems, Order, Guest, Size);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var name = Name;
            var amount = Amount;
            var price = Price;
            var sourceActionId = SourceActionId;
            var programId = ProgramId;
            // The order is resolved first because the conversion lambdas for the combo items and
            // the guest both need it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // Keeps the same group keys and swaps each stub for an entity already created earlier
            // in the session, or for a fresh conversion bound to the resolved order.
            var comboItems = ComboItems.ToDictionary(
                p => p.Key,
                p => EditSessionWriter.GetOrderCookingItem(createdEntities, p.Value, () => EditSessionWriter.ConvertOrderCookingItem(p.Value, order)));
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);

            // Must run before Apply: it records the id as used and throws a
            // ConstraintViolationException before any combo is built or attached.
            CheckArguments(id, name, amount, price, sourceActionId, programId, comboItems, order, guest, size, context);
            var result = Apply(id, name, amount, price, sourceActionId, programId, comboItems, order, guest, size, context);
            // Both maps are keyed by the action index i, so later actions in the session can find
            // this combo by action number.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Combo items and the guest are checked only when they are new stubs, while the order is
        /// always checked, either as a new stub or as an existing IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            foreach (var comboItem in ComboItems.Values)
                if (comboItem is INewEntityStub)
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub) comboItem, sessionNumber, actionIndex);

            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // Missing ComboItems, Order, Guest or Size render as "null"; entities render by their
            // id, and the combo items render only by count.
            const string format = "{0}: Id=\"{1}\", Name=\"{2}\", Amount=\"{3}\", Price=\"{4}\", SourceActionId=\"{5}\", ProgramId=\"{6}\", " +
                "ComboItems within {7} items, Order=\"{8}\", Guest=\"{9}\", Size=\"{10}\"";
            return string.Format(format, GetType().Name, Id, Name, Amount, Price, SourceActionId, ProgramId,
                ComboItems?.Count.ToString() ?? "null",
                Order is IEntity entity ? entity.Id.ToString() : Order?.ToString() ?? "null",
                Guest is IEntity guestEntity ? guestEntity.Id.ToString() : Guest?.ToString() ?? "null",
                Size is IEntity sizeEntity ? sizeEntity.Id.ToString() : Size?.ToString() ?? "null");
        }

        /// <summary>
        /// Returns null and logs a warning when no RMS definition exists for the source action id.
        /// CheckArguments and Apply each call this, so the lookup runs twice per write.
        /// </summary>
        private static ComboSpecification GetRmsComboSpecification(Guid sourceActionId)
        {
            var definition = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<IComboDefinition>(sourceActionId);
            if (definition == null)
            {
                LogFactory.Instance.GetLogger(typeof(AddOrderCombo))
                    .WarnFormat("RMS combo definition not found for sourceActionId \"{0}\".", sourceActionId);
                return null;
            }
            return RmsComboToSpecificationConverter.Convert(definition);
        }

        /// <summary>
        /// Replaces combo.Price with the sum of combo-item prices from the price list. For example,
        /// groups priced 3.50 and 2.00 plus a group whose price lookup returns null give 5.50, with
        /// matchedCount 3.
        /// </summary>
        private static void ComputeRmsComboPrice(
            ComboSpecification comboSpecification,
            IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary,
            IBaseOrderBuilder order,
            IProductSize size,
            IOrderComboBuilder combo,
            IPriceListService priceList)
        {
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime;
            decimal totalPrice = 0;
            var matchedCount = 0;

            foreach (var group in comboSpecification.Groups)
            {
                // When no key has this group id, FirstOrDefault returns a default pair whose Value
                // is null, so the type test below also skips groups with no item.
                var groupItem = comboItemsDictionary.FirstOrDefault(kv => kv.Key.GroupId == group.Id).Value;
                if (!(groupItem is IDishOrderEntry dishEntry))
                    continue;

                // Groups whose item is not one of the group's allowed products add nothing to the
                // price and are not counted.
                var comboProduct = group.Products.FirstOrDefault(p => p.Product.Id == dishEntry.Dish.Id);
                if (comboProduct == null)
                    continue;

                matchedCount++;
                // The price is looked up by product, the item's own size, the group id and the
                // combo size id, so the same dish can cost differently per group or combo size.
                var priceListKey = new Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey(
                    comboProduct.Product,
                    groupItem.ProductSize,
                    group.Id,
                    size?.Id);
                var price = priceList.GetComboItemPrice(priceListKey, priceCategory, pricingTime);
                totalPrice += price ?? 0;
            }

            combo.Price = totalPrice;

            LogFactory.Instance.GetLogger(typeof(AddOrderCombo))
                .InfoFormat("RMS combo price auto-computed: {0} for {1} items.", totalPrice, matchedCount);
        }

        /// <summary>
        /// Throws a ConstraintViolationException on the first broken rule. Every supplied group
        /// must exist in the specification, every non-skippable group must be filled, and each dish
        /// must be allowed and available in its group. At least one dish must match.
        /// </summary>
        private static void ValidateRmsComboItems(
            ComboSpecification comboSpecification,
            IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary,
            IBaseOrderBuilder order,
            IProductSize size,
            IPriceListService priceList)
        {
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime;

            // Check for extra groups in the order that don't match any group in the RMS specification
            var validGroupIds = new HashSet<Guid>(comboSpecification.Groups.Select(g => g.Id));
            foreach (var kvp in comboItemsDictionary)
            {
                if (!validGroupIds.Contains(kvp.Key.GroupId))
                    throw new ConstraintViolationException("Combo item group '{0}' ({1}) is not defined in the combo specification.",
                        kvp.Key.GroupName, kvp.Key.GroupId);
            }

            var matchedItemsCount = 0;
            foreach (var group in comboSpecification.Groups)
            {
                // A missing group gives a default pair with a null Value, which is what the null
                // branch below detects.
                var groupItem = comboItemsDictionary.FirstOrDefault(kv => kv.Key.GroupId == group.Id).Value;

                if (groupItem == null)
                {
                    // A missing group is accepted only when the specification marks it as a
                    // skippable step.
                    if (!group.SkipStep)
                        throw new ConstraintViolationException("Mandatory combo group '{0}' ({1}) has no matching product in the order.",
                            group.Name, group.Id);
                    continue;
                }

                // Items that are not dishes are neither validated against the product list nor
                // counted as matches.
                if (!(groupItem is IDishOrderEntry dishEntry))
                    continue;

                var comboProduct = group.Products.FirstOrDefault(p => p.Product.Id == dishEntry.Dish.Id);
                if (comboProduct == null)
                    throw new ConstraintViolationException("Product '{0}' for combo group '{1}' ({2}) is not allowed in the combo specification.",
                        dishEntry.Dish.Name, group.Name, group.Id);

                matchedItemsCount++;

                // Availability is judged by the combo price-list filter for this group, combo
                // size, price category, pricing time and the item's own size.
                if (!ComboPriceListFilter.IsProductAvailable(comboProduct, group.Id, size, priceCategory, pricingTime, priceList, groupItem.ProductSize))
                    throw new ConstraintViolationException("Combo item '{0}' in group '{1}' ({2}) is not available according to combo price list.",
                        comboProduct.Product.Name, group.Name, group.Id);
            }

            // For example, a request whose only items are non-dish entries passes the loop but
            // fails here.
            if (matchedItemsCount == 0)
                throw new ConstraintViolationException("No combo items match the combo specification groups.");
        }

        private static ActionResult<IOrderComboBuilder> Apply(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId,
            IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary, IBaseOrderBuilder order, IBaseOrderGuest guest, IProductSize size, SessionContext context)
        {
            // Stays null when the card service throws a BraratroCard51Exception, and the rest of
            // Apply then falls back to the RMS specification or to the caller's values.
            ComboSpecification cardComboSpecification = null;
            var logger = LogFactory.Instance.GetLogger(typeof(AddOrderCombo));
            try
            {
                cardComboSpecification = Brarovo.CashServer.Services.ServiceFactory.Instance.BraratroCard51.GetComboSpecification(sourceActionId);
                logger.Info(string.Format("comboSpecification found for sourceActionId \"{0}\".", sourceActionId));
            }
            catch (BraratroCard51Exception)
            {
            }

            // A combo counts as an RMS combo exactly when ProgramId is Guid.Empty; only then is
            // the RMS definition fetched.
            var isRmsCombo = programId == Guid.Empty;
            ComboSpecification rmsComboSpecification = null;
            if (isRmsCombo)
                rmsComboSpecification = GetRmsComboSpecification(sourceActionId);

            if (cardComboSpecification == null)
            {
                if (rmsComboSpecification != null)
                    logger.Info(string.Format("RMS combo specification found for sourceActionId \"{0}\".", sourceActionId));
                else if (!isRmsCombo)
                    logger.Warn(string.Format("Can't find comboSpecification for sourceActionId \"{0}\"!", sourceActionId));
                // A caller name is required only when neither specification can supply one. For
                // example, if the card lookup fails and ProgramId is non-empty, a blank name
                // throws.
                if (rmsComboSpecification == null && name.IsNullOrWhiteSpace())
                    throw new ArgumentOutOfRangeException("comboSpecification can't be fetched from braratroCard, so name cannot be null or empty or whitespace");
            }

            // The name comes first from the card specification, then from the RMS specification,
            // and only then from the caller.
            var comboName = cardComboSpecification?.Name ?? rmsComboSpecification?.Name ?? name;
            // The program id comes only from the card specification or the caller, never from the
            // RMS specification.
            var comboProgramId = cardComboSpecification?.ProgramId ?? programId;
            var combo = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewCombo(sourceActionId, comboProgramId,
                comboName, amount, price, guest.Id, id, size, isRmsCombo);
            // The price is computed automatically only for a zero caller price with an RMS
            // specification; any non-zero price, and every card combo, keeps the given price.
            if (rmsComboSpecification != null && price == decimal.Zero)
            {
                ComputeRmsComboPrice(rmsComboSpecification, comboItemsDictionary, order, size, combo, Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList);
            }

            // Pairs each group with the order item of the same id, so entries not present in the
            // order are dropped. The group name is taken from the card specification, then the RMS
            // specification, then the request key.
            var comboGroupsMapping = comboItemsDictionary.Join(order.Items.OfType<ICookingOrderItemBuilder>(), pair => pair.Value.Id, item => item.Id,
                (pair, item) => new KeyValuePair<Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName, Guid>(
                    new Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName(
                        pair.Key.GroupId,
                        cardComboSpecification?.Groups.FirstOrDefault(g => g.Id == pair.Key.GroupId)?.Name
                        ?? rmsComboSpecification?.Groups.FirstOrDefault(g => g.Id == pair.Key.GroupId)?.Name
                        ?? pair.Key.GroupName),
                    item.Id)).ToList();

            // The group mapping must be set before AddCombo attaches the combo to the order.
            combo.OrderRootItemsByGroups.Set(comboGroupsMapping);
            Brarovo.CashServer.Services.ServiceFactory.Instance.Combo.AddCombo(order, combo);
            return ActionResult.FromEntity(combo, p => p.CreateFrom(combo));
        }

        /// <summary>
        /// Checks plain values that need no session entities: non-empty id and source action id, no
        /// empty group id, then name length, amount and price through the shared EditSessionWriter
        /// checks.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] int amount, [AutoGenerated] decimal price, [AutoGenerated] Guid sourceActionId, [AutoGenerated] Guid programId, [AutoGenerated] IReadOnlyDictionary<ComboGroupIdAndName, IOrderCookingItemStub> comboItems, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize size)
        {
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException("id", id, "Id of order combo cannot be Guid.Empty.");
            if (sourceActionId == Guid.Empty)
                throw new ArgumentOutOfRangeException("sourceActionId", sourceActionId, "Id of combo source action cannot be Guid.Empty.");
            if (comboItems.Any(k => k.Key.GroupId == Guid.Empty))
                throw new ArgumentOutOfRangeException("comboItems", "Id of combo item group cannot be Guid.Empty.");
            EditSessionWriter.PrecheckStringPropertyConstraints(name, "name", false, CommonConstants.MaxComboNameLength);
            EditSessionWriter.CheckComboAmount(amount);
            EditSessionWriter.CheckComboPrice(price);
        }

        /// <summary>
        /// Checks the resolved entities against the current order state, then validates against the
        /// RMS specification or, failing that, requires group names.
        /// </summary>
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] int amount, [AutoGenerated] decimal price, [AutoGenerated] Guid sourceActionId, [AutoGenerated] Guid programId, [AutoGenerated] IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItems, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, [AutoGenerated] IProductSize size, SessionContext context)
        {
            // The id is recorded before any check below can throw.
            context.UsedPredefinedId.Add(id);

            // Rejects a combo id that is already used by a combo in the same order.
            if (order.Combos.Any(i => i.Id.Equals(id)))
                throw new ConstraintViolationException("Combo with same id already exists. OrderId = {0}, comboId = {1}", order.Id, id);

            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict)
            {
                // Includes child items, and for each one found in the stop list for its size and
                // amount, the user must hold CAN_SELL_STOP_LIST.
                foreach (IDishOrderEntry comboDish in comboItems.Values.WithIncludedChildren())
                    if (ServiceFactory.Instance.StopList.IsInStopList(comboDish.Dish, (comboDish as ICookingOrderItemBuilder)?.ProductSize, comboDish.Amount))
                        EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST, "add combo with item from stop list");
            }
            var rootItems = new HashSet<Guid>();
            // The left outer join keeps every combo item, so one missing from the order shows up
            // as an empty Second. Each item must match the combo amount and guest, must not belong
            // to another combo, and may appear in only one group.
            foreach (var dishEntity in comboItems.LeftOuterJoin(order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Value.Id, item => item.Id).ToList())
            {
                var cookingItemMaybe = dishEntity.Second;
                if (!cookingItemMaybe.HasValue)
                    throw new ConstraintViolationException("CookingOrderItem with id={0} not exists in order.", dishEntity.First.Key);
                var cookingItem = cookingItemMaybe.Value;
                // For example, a combo with amount 2 built over an item with amount 1 is rejected
                // here.
                if (cookingItem.GetAmount() != amount)
                    throw new ConstraintViolationException("Combo and order items must be with same amount (Item amount={0}, Combo amount={1}).", cookingItem.GetAmount(), amount);
                if (cookingItem.GuestId != guest.Id)
                    throw new ConstraintViolationException("Combo and order items must have the same guest (Item guest Id={0}, Combo guest Id={1}).",
                        cookingItem.GuestId, guest.Id);
                if (cookingItem.IsComboItem(order))
                    throw new ConstraintViolationException("CookingOrderItem with id={0} contains in another combo.", cookingItem.Id);
                if (!rootItems.Add(cookingItem.Id))
                    throw new ConstraintViolationException("CookingOrderItem with id={0} already exists in another group", cookingItem.Id);
            }

            // If no RMS specification is found, validation falls through to the card-service
            // branch below rather than failing.
            var isRmsCombo = programId == Guid.Empty;
            ComboSpecification rmsComboSpecification = null;
            if (isRmsCombo)
            {
                rmsComboSpecification = GetRmsComboSpecification(sourceActionId);
                if (rmsComboSpecification != null)
                    ValidateRmsComboItems(rmsComboSpecification, comboItems, order, size, Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList);
            }
            // Without an RMS specification, group names can come only from the card specification,
            // so every group in the request must carry its own name when that lookup fails.
            if (rmsComboSpecification == null)
            {
                ComboSpecification comboSpecification = null;
                try
                {
                    comboSpecification = Brarovo.CashServer.Services.ServiceFactory.Instance.BraratroCard51.GetComboSpecification(sourceActionId);
                }
                catch (BraratroCard51Exception)
                {
                }

                if (comboSpecification == null && comboItems.Any(k => k.Key.GroupName == null))
                    throw new ArgumentOutOfRangeException("comboItems", "Name of combo item group cannot be null.");
            }
        }
    }
}
