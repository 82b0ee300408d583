/*
 * Resolves the stubs in an edit session to the live entities of the order being edited, and runs
 * the per-action checks on the session. A stub either refers to an entity that already exists or
 * to one created by an earlier action of the same session. Existing entities are matched by Id
 * against the order's builders through the Convert methods, which return null when nothing
 * matches. Entities from earlier actions come from a dictionary keyed by the creating action's
 * number. The Get helpers choose between these two paths and turn a failed lookup into an
 * EntityNotFoundException. The lookups share no state; only the checkers read the writer's session
 * and context fields.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Caching;
using Brarovo.Framework.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Editors
{
    // Недоступен для работы подписчика
    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region Reading

        /// <summary>
        /// Matches the stub's Id against the order's guests. No match gives null, and two guests
        /// with the same Id make SingleOrDefault throw InvalidOperationException.
        /// </summary>
        [CanBeNull]
        internal static IBaseOrderGuest ConvertOrderGuestItem([NotNull] IOrderGuestItemStub guestStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Guests.SingleOrDefault(g => g.Id == guestStub.Id);
        }

        /// <summary>
        /// The return type is fully qualified because the service and API namespaces imported here
        /// both declare an IOrderCombo.
        /// </summary>
        [CanBeNull]
        internal static Brarovo.CashServer.Services.Data.Orders.IOrderCombo ConvertOrderCombo([NotNull] IOrderComboStub comboStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Combos.SingleOrDefault(c => c.Id == comboStub.Id);
        }
        
        /// <summary>
        /// Searches every root item whatever its kind, so an item of any type with a matching Id is
        /// returned.
        /// </summary>
        [CanBeNull]
        internal static IRootOrderItemBuilder ConvertOrderRootItem([NotNull] IOrderRootItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// Filters to product items before matching, so an Id that belongs to a compound or cooking
        /// item yields null rather than an item of the wrong type.
        /// </summary>
        [CanBeNull]
        internal static IProductOrderItemBuilder ConvertOrderProductItem([NotNull] IOrderProductItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// As with product items, only compound items are considered here.
        /// </summary>
        [CanBeNull]
        internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem([NotNull] IOrderCompoundItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        [CanBeNull]
        internal static ICookingOrderItemBuilder ConvertOrderCookingItem([NotNull] IOrderCookingItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// The modifier overloads differ only in where they search. This one searches a product
        /// item's choice binding entries; the others search a compound item's common modifiers, one
        /// component's own modifiers, or every entry the order service reports as included in the
        /// whole order.
        /// </summary>
        [CanBeNull]
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem([NotNull] IOrderModifierItemStub entityStub, [NotNull] IProductOrderItemBuilder orderItem)
        {
            return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        [CanBeNull]
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem([NotNull] IOrderModifierItemStub entityStub, [NotNull] ICompoundOrderItemBuilder orderItem)
        {
            return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        [CanBeNull]
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem([NotNull] IOrderModifierItemStub entityStub, [NotNull] ICompoundItemComponentBuilder component)
        {
            return component.Modifiers.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// Keeps only the included entries that are choice binding entries, so an Id that matches
        /// an included entry of another kind gives null.
        /// </summary>
        [CanBeNull]
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem([NotNull] IOrderModifierItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return Services.Orders.GetIncludedEntries(order).OfType<IChoiceBindingEntryBuilder>().SingleOrDefault(c => c.Id == entityStub.Id);
        }
        
        /// <summary>
        /// Payments are matched by Id in the same way, and no match gives null.
        /// </summary>
        [CanBeNull]
        internal static IPaymentItem ConvertPaymentItem([NotNull] IPaymentItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// Maps each input cooking item to the order's builder with the same Id, keeping the input
        /// order, through a left outer join on Id.
        /// </summary>
        [NotNull]
        internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(IEnumerable<IOrderCookingItem> products, IBaseOrderBuilder order)
        {
            // The iterator is lazy, so no lookup happens and no exception is thrown until the
            // caller enumerates the result.
            foreach (var pair in products.LeftOuterJoin(order.Items.OfType<ICookingOrderItemBuilder>(), item => item.Id, item => item.Id))
            {
                // An empty right side means the order has no cooking item with that Id, and
                // enumeration stops there. For example, with inputs A and B where only A exists,
                // the result yields A's builder and then throws for B.
                if (pair.Second.IsEmpty)
                    throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));
                yield return pair.Second.Value;
            }
        }

        #endregion Reading

        #region Writing


        /// <summary>
        /// Unlike the stub overload below, this overload takes a full service item and treats a
        /// missing match as an error instead of returning null.
        /// </summary>
        [NotNull]
        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem([NotNull] IOrderServiceItem service, [NotNull] IBaseOrderBuilder order)
        {
            var item = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == service.Id);
            if (item == null)
            {
                throw new EntityNotFoundException(service.Id, typeof (IOrderServiceItem));
            }

            return item;
        }

        [CanBeNull]
        internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem([NotNull] IOrderServiceItemStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// Looks only inside the given service item's rate schedule entries, so the service item
        /// has to be resolved before its periods.
        /// </summary>
        [CanBeNull]
        internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod([NotNull] IOrderServiceItemPeriodStub entityStub, [NotNull] ITimePayServiceOrderItemBuilder orderItem)
        {
            return orderItem.RateScheduleEntries.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        [CanBeNull]
        internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent([NotNull] IOrderCompoundItemComponentStub entityStub, [NotNull] IBaseOrderBuilder order)
        {
            // The id is read once into a local, and the lambda uses that local on every
            // comparison.
            var componentId = entityStub.Id;
            // An id with no component anywhere in the item tree gives null, as the annotation
            // allows, leaving the not-found error to the caller.
            return order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>().SingleOrDefault(i => i.Id == componentId);
        }

        /// <summary>
        /// Finds the compound item whose primary or secondary component has this Id; the secondary
        /// component is checked for null before its Id is read. Because this uses Single, it throws
        /// InvalidOperationException when no compound item, or more than one, holds the component.
        /// </summary>
        [CanBeNull]
        internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent([NotNull] ICompoundItemComponentBuilder component, [NotNull] IBaseOrderBuilder order)
        {
            return order.Items.OfType<ICompoundOrderItemBuilder>().Single(i => i.PrimaryComponent.Id == component.Id || i.SecondaryComponent != null && i.SecondaryComponent.Id == component.Id);
        }

        /// <summary>
        /// Returns whatever the action numbered in the stub stored. An action number missing from
        /// the dictionary throws KeyNotFoundException, and a stored object of another type throws
        /// InvalidCastException.
        /// </summary>
        [CanBeNull]
        internal static IUserEventBuilder GetJournalEvent(IDictionary<int, object> entityStubs, INewJournalEventStub entityStub)
        {
            return (IUserEventBuilder)entityStubs[entityStub.ActionNumber];
        }

        [NotNull]
        private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
        {
            return Enumerable.Empty<Guid>();
        }

        #endregion Writing

        #region Checkers

        /// <summary>
        /// Each action receives the session number and its zero-based index in the action list, and
        /// actions are checked in list order.
        /// </summary>
        private void CheckEntitiesStubs()
        {
            for (var i = 0; i < session.Actions.Count; i++)
                session.Actions[i].CheckEntityStubs(session.Number, i);
        }

        /// <summary>
        /// Each action's arguments are pre-checked against the writer's context, in the order the
        /// actions appear in the session.
        /// </summary>
        private void PreCheckActions()
        {
            foreach (var action in session.Actions)
                action.PreCheckArguments(context);
        }
        #endregion Checkers

        #region Common helper methods
        
        /// <summary>
        /// A new guest comes from the dictionary under the number of the action that created it, so
        /// that action's result must already be stored. The stub must also be a NewEntityStub, or
        /// the cast throws.
        /// </summary>
        [NotNull]
        internal static IBaseOrderGuest GetOrderGuestItem(IDictionary<int, object> entityStubs, [NotNull] IOrderGuestItemStub entityStub, [NotNull] Func<IBaseOrderGuest> convert)
        {
            if (entityStub is INewOrderGuestItemStub)
                return (IBaseOrderGuest) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            // The convert delegate runs only for stubs of existing entities, and a null from it
            // becomes an EntityNotFoundException carrying the stub's Id.
            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderGuestItem));

            return stub;
        }

        /// <summary>
        /// Follows the same two paths as the guest helper. The error names the API's IOrderCombo
        /// type through the extern alias, while the returned value is the service's IOrderCombo.
        /// </summary>
        [NotNull]
        internal static Brarovo.CashServer.Services.Data.Orders.IOrderCombo GetOrderCombo(IDictionary<int, object> entityStubs, [NotNull] IOrderComboStub entityStub, [NotNull] Func<Brarovo.CashServer.Services.Data.Orders.IOrderCombo> convert)
        {
            if (entityStub is INewOrderComboStub)
                return (Brarovo.CashServer.Services.Data.Orders.IOrderCombo) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCombo));

            return stub;
        }
        /// <summary>
        /// New root items come from the creating action's dictionary entry, and a missing existing
        /// item is reported as IOrderRootItem.
        /// </summary>
        [NotNull]
        internal static IRootOrderItemBuilder GetOrderRootItem(IDictionary<int, object> entityStubs, [NotNull] IOrderRootItemStub entityStub, [NotNull] Func<IRootOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderRootItemStub)
                return (IRootOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderRootItem));

            return stub;
        }

        [NotNull]
        internal static ICookingOrderItemBuilder GetOrderCookingItem(IDictionary<int, object> entityStubs, [NotNull] IOrderCookingItemStub entityStub, [NotNull] Func<ICookingOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCookingItemStub)
                return (ICookingOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderCookingItem));

            return stub;
        }

        /// <summary>
        /// A product stub resolved through ConvertOrderProductItem fails here both when the Id is
        /// unknown and when the Id belongs to an item of another type.
        /// </summary>
        [NotNull]
        internal static IProductOrderItemBuilder GetOrderProductItem(IDictionary<int, object> entityStubs, [NotNull] IOrderProductItemStub entityStub, [NotNull] Func<IProductOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderProductItemStub)
                return (IProductOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderProductItem));

            return stub;
        }

        /// <summary>
        /// Service stubs pair with the stub overload of ConvertOrderServiceItem, which returns
        /// null; that null is turned into an error here.
        /// </summary>
        [NotNull]
        internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(IDictionary<int, object> entityStubs, IOrderServiceItemStub entityStub, [NotNull] Func<ITimePayServiceOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemStub)
                return (ITimePayServiceOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderServiceItem));

            return stub;
        }

        /// <summary>
        /// For an existing period, the delegate has to search inside an already resolved service
        /// item, because ConvertOrderServiceItemPeriod needs that item.
        /// </summary>
        [NotNull]
        internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(IDictionary<int, object> entityStubs, IOrderServiceItemPeriodStub entityStub, [NotNull] Func<IRateScheduleEntryBuilder> convert)
        {
            if (entityStub is INewOrderServiceItemPeriodStub)
                return (IRateScheduleEntryBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderServiceItemPeriod));

            return stub;
        }

        [NotNull]
        internal static ICompoundOrderItemBuilder GetOrderCompoundItem(IDictionary<int, object> entityStubs, IOrderCompoundItemStub entityStub, [NotNull] Func<ICompoundOrderItemBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemStub)
                return (ICompoundOrderItemBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderCompoundItem));

            return stub;
        }

        /// <summary>
        /// Pairs with ConvertOrderCompoundItemComponent, which searches the whole item tree; a
        /// component found in neither the tree nor the dictionary ends here with
        /// EntityNotFoundException.
        /// </summary>
        [NotNull]
        internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(IDictionary<int, object> entityStubs, [NotNull] IOrderCompoundItemComponentStub entityStub, [NotNull] Func<ICompoundItemComponentBuilder> convert)
        {
            if (entityStub is INewOrderCompoundItemComponentStub)
                return (ICompoundItemComponentBuilder) entityStubs[((NewEntityStub)entityStub).ActionNumber];

            var stub = convert.Invoke();
            if (stub == null)
                throw new EntityNotFoundException(entityStub.Id, typeof (IOrderCompoundItemComponent));

            return stub;
        }
        #endregion Common helper methods
    }
}
