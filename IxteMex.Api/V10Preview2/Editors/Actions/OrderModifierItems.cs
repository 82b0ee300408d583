/*
 * Two serializable edit actions that add a modifier with a caller-chosen id to an order's compound
 * item: one attaches it to the item's common modifiers, the other to the modifiers of a single
 * component. Each runs through IEditActionBase in stages. PreCheckArguments rejects null
 * references, an empty id and bad amount or price values. CheckEntityStubs validates the order and
 * target stubs against the session and action numbers. WriteChanges resolves the stubs into
 * builders, records the id, runs builder-level checks, creates and attaches the modifier, stores
 * the result under the action index and marks the order as changed. WriteChanges dereferences
 * Modifier, Order and the target with `!`, so it depends on PreCheckArguments having run first and
 * thrown on null.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Adds the modifier to the compound item as a whole, using the Id property as the new
    /// modifier's id instead of a generated one.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderModifierItemToCompoundItemWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Builds the modifier through EditSessionWriter.CreateModifier, passing the whole item's
        /// amount and its fixed common simple and group modifier lists. It then appends the entity
        /// to CommonModifiers and returns the result so WriteChanges can register it under the
        /// action index.
        /// </summary>
        private static ActionResult<IChoiceBindingEntryBuilder> Apply(
                    Guid id, int amount, int? payableAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier,
                    Brarovo.CashServer.Services.Data.IProductGroup? parentGroup, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            var result = EditSessionWriter.CreateModifier(
                id, amount, payableAmount, compoundItem.GetAmount(), predefinedPrice, modifier, parentGroup, order,
                compoundItem.FixedCommonSimpleModifiers, compoundItem.FixedCommonGroupModifiers, compoundItem, true, context, true);
            compoundItem.CommonModifiers.Add(result.Entity);
			return result;
        }

        /// <summary>
        /// Predefined id for the new modifier; Guid.Empty is rejected in PreCheckArguments, and the
        /// value is added to context.UsedPredefinedId while writing.
        /// </summary>
        public Guid Id { get; set; }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public decimal? PredefinedPrice { get; set; }

        /// <summary>
        /// Required; a null value makes PreCheckArguments throw ArgumentNullException.
        /// </summary>
        public IProduct? Modifier { get; set; }

        public IProductGroup? ParentGroup { get; set; }

        /// <summary>
        /// Either a new-entity stub checked against the session and action numbers, or an existing
        /// order checked as IBaseOrderEntity.
        /// </summary>
        public IOrderStub? Order { get; set; }

        public IOrderCompoundItemStub? CompoundItem { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is an IEntity yields an id to lock; otherwise nothing is
        /// yielded, and the compound item is never locked separately.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		/// <summary>
		/// The exception names are built from nameof(AddOrderModifierItem), so the messages show
		/// that class name, not this action's.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Modifier == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Modifier));
			}
			if (Order == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Order));
			}
			if (CompoundItem == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem)+ "." + nameof(CompoundItem));
			}

			PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order, CompoundItem);
		}
        
        /// <summary>
        /// Only the id is checked here; amount, payable amount and predefined price go through the
        /// shared AddOrderModifierItem check.
        /// </summary>
        private void PreCheckArguments(
            [NotNull] Guid id, [NotNull] int amount, [NotNull] int? payableAmount, [NotNull] decimal? predefinedPrice, [NotNull] IProduct modifier,
            [CanBeNull] IProductGroup? parentGroup, [NotNull] IOrderStub order, [NotNull] IOrderCompoundItemStub compoundItem)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, $"Id of order modifier item cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
            }

            AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }
		
        /// <summary>
        /// Builder-level validation that runs only after the stubs have been resolved in
        /// WriteChanges.
        /// </summary>
        private void CheckArguments(
			[NotNull] Guid id, [NotNull] int amount, [NotNull] int? payableAmount, [NotNull] decimal? predefinedPrice, [NotNull] Brarovo.CashServer.Services.Data.IProduct modifier,
			[CanBeNull] Brarovo.CashServer.Services.Data.IProductGroup? parentGroup, [NotNull] IBaseOrderBuilder order, [NotNull] ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			// The id is added before the shared check runs, so it stays in UsedPredefinedId even
			// if that check throws.
			context.UsedPredefinedId.Add(id);
			// Passes both the resolved builder modifier and the API-level Modifier property to the
			// shared check.
			AddOrderModifierItemWithPredefinedId.CheckArguments(amount, order, modifier, compoundItem, context, Modifier);
		}

        void IEditActionBase.WriteChanges(
            SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var amount = Amount;
            var payableAmount = PayableAmount;
            var predefinedPrice = PredefinedPrice;
            // The null-forgiving operators here depend on PreCheckArguments having already
            // rejected a null Modifier, Order and CompoundItem.
            var modifier = EditSessionWriter.GetProduct(Modifier!);
            // ParentGroup is optional; null stays null and reaches CreateModifier as such.
            var parentGroup = ParentGroup is null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
            // The order is resolved before the compound item because the conversion lambda on the
            // next line needs it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order!);
            var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem!, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem!, order));

            // Checks run before Apply, so nothing is attached to the compound item when a check
            // throws.
            CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);
            var result = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);

            // Both maps are keyed by the action index i, so later actions can look up the entity
            // this action created.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

			// Registers the order as changed only after the modifier has been attached.
			context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A target that is not a new-entity stub gets no check here; only the order also goes
        /// through the existing-entity path.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            if (CompoundItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Each reference is shown by its Id when it is an IEntity, else by its own ToString, else
        /// as "null".
        /// </summary>
        public override string ToString() => $"{GetType().Name}: Id=\"{Id}\", Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", PredefinedPrice=\"{PredefinedPrice}\", " +
                                                $"Modifier=\"{((IEntity?)Modifier)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", " +
                                                $"ParentGroup=\"{((IEntity?)ParentGroup)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\", " +
                                                $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
                                                $"CompoundItem=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\"";
    }

    /// <summary>
    /// Same as the compound-item action, but the modifier is attached to one component of a
    /// compound item.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderModifierItemToCompoundItemComponentWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Differs from the compound-item Apply in taking the component's Amount, the owning item's
        /// fixed splittable simple and group modifier lists and false for the first flag. The
        /// entity is appended to component.Modifiers.
        /// </summary>
        private static ActionResult<IChoiceBindingEntryBuilder> Apply(
                    Guid id, int amount, int? payableAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier,
                    Brarovo.CashServer.Services.Data.IProductGroup? parentGroup, IBaseOrderBuilder order, ICompoundItemComponentBuilder component, SessionContext context)
        {
            // The owning compound item is looked up from the component and the order, because the
            // fixed splittable lists live on the item.
            var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
            var result = EditSessionWriter.CreateModifier(
                id, amount, payableAmount, component.Amount, predefinedPrice, modifier, parentGroup, order,
                compoundItem.FixedSplittableSimpleModifiers, compoundItem.FixedSplittableGroupModifiers, compoundItem, false, context, true);
            component.Modifiers.Add(result.Entity);
			return result;
        }

        public Guid Id { get; set; }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public decimal? PredefinedPrice { get; set; }

        public IProduct? Modifier { get; set; }

        public IProductGroup? ParentGroup { get; set; }

        public IOrderStub? Order { get; set; }

        /// <summary>
        /// Required component stub; null is rejected in PreCheckArguments, and a new stub is
        /// validated in CheckEntityStubs.
        /// </summary>
        public IOrderCompoundItemComponentStub? Component { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// As in the compound-item action, only the order is offered for locking, and only when it
        /// is an IEntity.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Modifier == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Modifier));
			}
			if (Order == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Order));
			}
			if (Component == null)
			{
				throw new ArgumentNullException(nameof(AddOrderModifierItem)+ "." + nameof(Component));
			}

			PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order, Component);
		}

        /// <summary>
        /// Only the id is validated here; the amount rules are the ones shared with
        /// AddOrderModifierItem.
        /// </summary>
        private void PreCheckArguments(
            [NotNull] Guid id, [NotNull] int amount, [NotNull] int? payableAmount, [NotNull] decimal? predefinedPrice, [NotNull] IProduct modifier,
            [CanBeNull] IProductGroup? parentGroup, [NotNull] IOrderStub order, [NotNull] IOrderCompoundItemComponentStub component)
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, $"Id of order modifier item cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
            }
            AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }

        /// <summary>
        /// Resolves the owning compound item a second time so the shared check receives an item
        /// rather than a component.
        /// </summary>
        private void CheckArguments(
            [NotNull] Guid id, [NotNull] int amount, [NotNull] int? payableAmount, [NotNull] decimal? predefinedPrice, [NotNull] Brarovo.CashServer.Services.Data.IProduct modifier,
			[CanBeNull] Brarovo.CashServer.Services.Data.IProductGroup? parentGroup, [NotNull] IBaseOrderBuilder order, [NotNull] ICompoundItemComponentBuilder component, SessionContext context)
		{
			// As in the compound-item action, the id is added to UsedPredefinedId before
			// validation and stays there if it fails.
			context.UsedPredefinedId.Add(id);
			var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
			AddOrderModifierItemWithPredefinedId.CheckArguments(amount, order, modifier, compoundItem, context, Modifier);
		}

        /// <summary>
        /// Follows the same resolve, check, apply and register sequence as the compound-item
        /// action, with the component as the target.
        /// </summary>
        void IEditActionBase.WriteChanges(
            SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var amount = Amount;
            var payableAmount = PayableAmount;
            var predefinedPrice = PredefinedPrice;
            // Relies on PreCheckArguments having rejected a null Modifier, Order and Component.
            var modifier = EditSessionWriter.GetProduct(Modifier!);
            var parentGroup = ParentGroup is null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order!);
            // The conversion lambda needs the already-resolved order, so the order is fetched
            // first.
            var component = EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, Component!, () => EditSessionWriter.ConvertOrderCompoundItemComponent(Component!, order));

            // Runs before Apply, so a failing check leaves the component's modifier list
            // unchanged.
            CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, component, context);
            var result = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, component, context);

            // Stored under action index i for later actions that reference this one.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

			context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Only a new-entity component stub is validated; the order is checked either as a new stub
        /// or as an existing IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            if (Component is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Component, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Formats each reference as its Id when it is an IEntity, else its ToString, else "null".
        /// </summary>
        public override string ToString() => $"{GetType().Name}: Id=\"{Id}\", Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", PredefinedPrice=\"{PredefinedPrice}\", " +
                                                $"Modifier=\"{((IEntity?)Modifier)?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", " +
                                                $"ParentGroup=\"{((IEntity?)ParentGroup)?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\", " +
                                                $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
                                                $"Component=\"{(Component as IEntity)?.Id.ToString() ?? Component?.ToString() ?? "null"}\"";
    }
}
