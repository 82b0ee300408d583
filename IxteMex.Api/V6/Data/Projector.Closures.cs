/*
 * Supplies the callbacks Projector uses while turning CashServer order data into IxteMex API
 * objects, with each class holding the state that one group of callbacks needs. That state is the
 * Projector, the source order or item, its prices and the applied discounts. It sits in public
 * fields that the creating code must set before any callback runs, because an unset projector or
 * item field makes the call throw NullReferenceException. Most callbacks pass one element plus
 * that state to a matching Projector.CreateFrom overload. GetEntryCost reads a price instead, and
 * the IsItemGuest methods are predicates that match a guest to an item by id.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using ITable = IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.ITable;

namespace IxteMex.Api.V6.Data {
	internal sealed partial class Projector {
		private sealed partial class StaticLambdas {
			/// <summary>
			/// Captures no state, so one instance can serve every call. It returns the payment
			/// type's own IsDonationAllowed flag unchanged, which makes it fit as a filter
			/// predicate. A null paymentType throws NullReferenceException.
			/// </summary>
			internal bool IsDonationAllowed(Brarovo.CashServer.Services.Data.IPaymentType paymentType) {
				return paymentType.IsDonationAllowed;
			}
		}

		/// <summary>
		/// Holds one order's context for the modifier and service-period callbacks, so the product,
		/// compound and common modifiers of that order are all projected against the same order,
		/// prices and discounts.
		/// </summary>
		private sealed class OrderItemModifiersClosure {
			/// <summary>
			/// Target of every CreateFrom call in this class; if it is left unset, each callback
			/// throws NullReferenceException.
			/// </summary>
			public Projector projector;
			/// <summary>
			/// Its declared type, together with the other arguments' declared types, fixes at
			/// compile time which CreateFrom overload the four-argument calls bind to, whatever the
			/// runtime order object is.
			/// </summary>
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			/// <summary>
			/// The array reference is passed along as is, so every modifier projected through this
			/// closure receives the same discount array instance.
			/// </summary>
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public OrderItemModifiersClosure() {
			}

			/// <summary>
			/// Choice-binding entries get the full context of order, prices and discounts. The
			/// fixed-modifier callbacks use the one-argument overload, so none of this closure's
			/// prices or discounts reach them.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateProductModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateProductFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateProductFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// Forwards exactly as CreateProductModifierItem does; product and compound differ only
			/// in which callback the caller passes.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateCompoundModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateCompoundFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateCompoundFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// The common fixed callbacks also match their product and compound counterparts, each
			/// reaching the one-argument CreateFrom.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateCommonFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateCommonFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// A service period takes only the prices from this closure; sourceOrder and
			/// orderDiscounts are not passed.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderServiceItemPeriod CreateServicePeriod(Brarovo.CashServer.Services.Data.Orders.IRateScheduleEntry item) {
				return projector.CreateFrom(item, orderPrices);
			}
		}

		/// <summary>
		/// Fixes one product item so that a guest list can be searched for the guest that the item
		/// belongs to.
		/// </summary>
		private sealed class ProductItemGuestClosure {
			public Brarovo.CashServer.Services.Data.Orders.IProductOrderItem orderProductItem;
			public ProductItemGuestClosure() {
			}

			/// <summary>
			/// Compares using the Id type's == operator. orderProductItem is read on each call, so
			/// reassigning the field between calls changes which guest matches. If no guest has
			/// that id, a search with this predicate matches nothing.
			/// </summary>
			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == orderProductItem.GuestId;
			}
		}

		/// <summary>
		/// Same guest test as ProductItemGuestClosure, applied to a compound item's GuestId.
		/// </summary>
		private sealed class CompoundItemGuestClosure {
			public Brarovo.CashServer.Services.Data.Orders.ICompoundOrderItem orderCompoundItem;
			public CompoundItemGuestClosure() {
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == orderCompoundItem.GuestId;
			}
		}

		/// <summary>
		/// Same guest test, applied to a time-pay service item's GuestId.
		/// </summary>
		private sealed class ServiceItemGuestClosure {
			public Brarovo.CashServer.Services.Data.Orders.ITimePayServiceOrderItem orderServiceItem;
			public ServiceItemGuestClosure() {
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == orderServiceItem.GuestId;
			}
		}

		/// <summary>
		/// Has the same fields and the same forwarding as OrderItemModifiersClosure but no
		/// service-period callback. The two classes share no code, so a change to one forwarding
		/// path is not seen by the other.
		/// </summary>
		private sealed class OrderItemModifiersClosure2 {
			public Projector projector;
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public OrderItemModifiersClosure2() {
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateProductModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateProductFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateProductFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateCompoundModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateCompoundFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateCompoundFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateCommonFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateCommonFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}
		}

		/// <summary>
		/// Same predicate as ProductItemGuestClosure, in a separate class with its own field.
		/// </summary>
		private sealed class ProductItemGuestClosure2 {
			public Brarovo.CashServer.Services.Data.Orders.IProductOrderItem orderProductItem;
			public ProductItemGuestClosure2() {
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == orderProductItem.GuestId;
			}
		}

		/// <summary>
		/// Same predicate as CompoundItemGuestClosure, in a separate class with its own field.
		/// </summary>
		private sealed class CompoundItemGuestClosure2 {
			public Brarovo.CashServer.Services.Data.Orders.ICompoundOrderItem orderCompoundItem;
			public CompoundItemGuestClosure2() {
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == orderCompoundItem.GuestId;
			}
		}

		/// <summary>
		/// Gathers the modifier callbacks and the guest predicate for a single product item in one
		/// object, so the context fields and the item are set once for both uses.
		/// </summary>
		private sealed class ProductItemClosure {
			public Projector projector;
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			/// <summary>
			/// Read only by IsItemGuest; the modifier callbacks never pass it to CreateFrom.
			/// </summary>
			public Brarovo.CashServer.Services.Data.Orders.IProductOrderItem source;
			public ProductItemClosure() {
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// Matches on source.GuestId. A null source throws NullReferenceException here, while
			/// the modifier callbacks, which do not touch source, still run.
			/// </summary>
			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == source.GuestId;
			}
		}

		/// <summary>
		/// Pairs service-period projection with the guest predicate for one time-pay service item.
		/// It keeps no sourceOrder or discounts because CreateFrom(item, orderPrices) takes
		/// neither.
		/// </summary>
		private sealed class ServiceItemClosure {
			public Projector projector;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Brarovo.CashServer.Services.Data.Orders.ITimePayServiceOrderItem source;
			public ServiceItemClosure() {
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderServiceItemPeriod CreateServicePeriod(Brarovo.CashServer.Services.Data.Orders.IRateScheduleEntry item) {
				return projector.CreateFrom(item, orderPrices);
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == source.GuestId;
			}
		}

		/// <summary>
		/// Follows the product-item shape and adds common fixed callbacks, which forward the same
		/// way as CreateFixedSimpleModifier and CreateFixedGroupModifier.
		/// </summary>
		private sealed class CompoundItemClosure {
			public Projector projector;
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public Brarovo.CashServer.Services.Data.Orders.ICompoundOrderItem source;
			public CompoundItemClosure() {
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedSimpleModifier CreateCommonFixedSimpleModifier(Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IFixedGroupModifier CreateCommonFixedGroupModifier(Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding item) {
				return projector.CreateFrom(item);
			}

			internal bool IsItemGuest(Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
				return guest.Id == source.GuestId;
			}
		}

		/// <summary>
		/// Carries just the context the four-argument modifier overload needs, with nothing for
		/// fixed modifiers or guests.
		/// </summary>
		private sealed class ModifierClosure {
			public Projector projector;
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity sourceOrder;
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public ModifierClosure() {
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem CreateModifierItem(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry item) {
				return projector.CreateFrom(item, sourceOrder, orderPrices, orderDiscounts);
			}
		}

		/// <summary>
		/// Holds one order's context for the callbacks that project its entries' costs, discounts,
		/// guests, root items, payments, tables and combos.
		/// </summary>
		private sealed class OrderClosure {
			/// <summary>
			/// Read by both cost callbacks and by root-item projection; the discount, guest,
			/// payment, table and combo callbacks do not use it.
			/// </summary>
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Projector projector;
			public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity source;
			/// <summary>
			/// Passed only by the root-item callbacks.
			/// </summary>
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public OrderClosure() {
			}

			/// <summary>
			/// Indexes the price set by entry and returns that record's Cost; for example, an entry
			/// whose price record has Cost 12.50 yields 12.50. If the indexer returns null, reading
			/// Cost throws NullReferenceException.
			/// </summary>
			internal decimal GetEntryCost(Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry entry) {
				return orderPrices[entry].Cost;
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem CreateDiscountItem(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderGuestItem CreateGuestItem(Brarovo.CashServer.Services.Data.IBaseOrderGuest item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// Root items receive the whole order together with its prices and discounts, the same
			/// three values the modifier closures carry.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem CreateRootItem(Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) {
				return projector.CreateFrom(item, source, orderPrices, orderDiscounts);
			}

			/// <summary>
			/// Payments and prepayments go through the same CreateFrom(item, source) overload, so
			/// both callbacks take the same projection path for a given item.
			/// </summary>
			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePaymentItem(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePrepaymentItem(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			/// <summary>
			/// ITable in the return type is the using-alias for the API's
			/// Organization.Sections.ITable, while the parameter names the CashServer ITable in
			/// full; this keeps the two same-named types apart.
			/// </summary>
			internal ITable CreateTable(Brarovo.CashServer.Services.Data.ITable item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCombo CreateCombo(Brarovo.CashServer.Services.Data.Orders.IOrderCombo item) {
				return projector.CreateFrom(item);
			}

			/// <summary>
			/// This second set, ending in 2, repeats the first set's bodies line for line. A change
			/// to one projection path is not picked up by its twin.
			/// </summary>
			internal decimal GetEntryCost2(Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry entry) {
				return orderPrices[entry].Cost;
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem CreateDiscountItem2(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderGuestItem CreateGuestItem2(Brarovo.CashServer.Services.Data.IBaseOrderGuest item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem CreateRootItem2(Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) {
				return projector.CreateFrom(item, source, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePaymentItem2(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePrepaymentItem2(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			internal ITable CreateTable2(Brarovo.CashServer.Services.Data.ITable item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCombo CreateCombo2(Brarovo.CashServer.Services.Data.Orders.IOrderCombo item) {
				return projector.CreateFrom(item);
			}
		}

		/// <summary>
		/// Offers the same callbacks as OrderClosure's first set, applied to a delivery order.
		/// </summary>
		private sealed class DeliveryOrderClosure {
			public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
			public Projector projector;
			/// <summary>
			/// Because this field is declared as IDeliveryOrderEntity, root-item and payment calls
			/// bind to the CreateFrom overload matching that type at compile time, which can differ
			/// from the one OrderClosure reaches.
			/// </summary>
			public Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity source;
			public Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts;
			public DeliveryOrderClosure() {
			}

			/// <summary>
			/// Same lookup as OrderClosure.GetEntryCost, run against this closure's orderPrices.
			/// </summary>
			internal decimal GetEntryCost(Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry entry) {
				return orderPrices[entry].Cost;
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem CreateDiscountItem(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderGuestItem CreateGuestItem(Brarovo.CashServer.Services.Data.IBaseOrderGuest item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem CreateRootItem(Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) {
				return projector.CreateFrom(item, source, orderPrices, orderDiscounts);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePaymentItem(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem CreatePrepaymentItem(Brarovo.CashServer.Services.Data.IPaymentItem item) {
				return projector.CreateFrom(item, source);
			}

			/// <summary>
			/// Tables and combos need no order context and use the one-argument overloads.
			/// </summary>
			internal ITable CreateTable(Brarovo.CashServer.Services.Data.ITable item) {
				return projector.CreateFrom(item);
			}

			internal IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCombo CreateCombo(Brarovo.CashServer.Services.Data.Orders.IOrderCombo item) {
				return projector.CreateFrom(item);
			}
		}
	}
}
