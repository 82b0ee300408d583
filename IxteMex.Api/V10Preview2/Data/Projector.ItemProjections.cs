/*
 * Binds per-call context (an order, a kitchen item, or a product size) to projector.CreateFrom, so
 * a one-argument method can map each source item to its API counterpart. Callers set each class's
 * public fields after construction. The Project methods then read those fields on every call, so
 * the fields must be assigned first. The extern alias keeps the aliased assembly's IxteMex.Api
 * types apart from this assembly's own IxteMex.Api namespace.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V10Preview2.Data {
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class Projector {
        private sealed partial class OrderItemProjections {
            /// <summary>
            /// No constructor sets these fields. Every method below dereferences projector, so it
            /// must be assigned before any projection runs.
            /// </summary>
            public Projector projector;
            public Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity source;
            /// <summary>
            /// Only ProjectRootItem reads orderPrices, orderDiscounts and orderTaxes. The other
            /// projections pass just the item and source.
            /// </summary>
            public Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices;
            public System.Collections.Generic.IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> orderDiscounts;
            public Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes orderTaxes;

            /// <summary>
            /// Each projection passes the same source to projector.CreateFrom, so every item projected
            /// through one OrderItemProjections instance is tied to the same order.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountItem ProjectDiscount(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem item) { return projector.CreateFrom(item, source); }

            internal IxteMexApiV10::IxteMex.Api.Data.Orders.IAppliedDiscountItem ProjectAppliedDiscount(Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem item) { return projector.CreateFrom(item, source); }

            /// <summary>
            /// Has the same body as ProjectAppliedDiscount, so both give the same mapping for a
            /// given item.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Orders.IAppliedDiscountItem ProjectOtherAppliedDiscount(Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem item) { return projector.CreateFrom(item, source); }

            /// <summary>
            /// Root items are the only projection here that also receives the order-wide prices,
            /// discounts and taxes held by this instance.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem ProjectRootItem(Brarovo.CashServer.Services.Data.Orders.IRootOrderItem item) { return projector.CreateFrom(item, source, orderPrices, orderDiscounts, orderTaxes); }

            internal IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem ProjectPayment(Brarovo.CashServer.Services.Data.IPaymentItem item) { return projector.CreateFrom(item, source); }

            /// <summary>
            /// Has the same body as ProjectPayment, so both give the same mapping for a given item.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem ProjectOtherPayment(Brarovo.CashServer.Services.Data.IPaymentItem item) { return projector.CreateFrom(item, source); }
        }

        private sealed class CookingItemModifierProjection {
            public Projector projector;
            public Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source;
            public CookingItemModifierProjection() {
            }

            /// <summary>
            /// The size is looked up from source on every call rather than stored, so reassigning
            /// source changes the size passed for later modifiers.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem ProjectModifier(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem item) { return projector.CreateFrom(item, source.TryGetOrderItemSize()); }

            internal IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem ProjectOtherModifier(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem item) { return projector.CreateFrom(item, source.TryGetOrderItemSize()); }
        }

        private sealed class ProductItemModifierProjection {
            public Projector projector;
            /// <summary>
            /// Must be set before ProjectModifier runs, since that method takes the size from it on
            /// each call.
            /// </summary>
            public Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItem source;
            public ProductItemModifierProjection() {
            }

            internal IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem ProjectModifier(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem item) { return projector.CreateFrom(item, source.TryGetOrderItemSize()); }
        }

        private sealed class CompoundItemModifierProjection {
            public Projector projector;
            public Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source;
            public CompoundItemModifierProjection() {
            }

            internal IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem ProjectModifier(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem item) { return projector.CreateFrom(item, source.TryGetOrderItemSize()); }
        }

        private sealed class SizedModifierProjection {
            public Projector projector;
            public Brarovo.CashServer.Services.Data.IProductSize size;
            public SizedModifierProjection() {
            }

            /// <summary>
            /// The stored size is passed through as it is, with no lookup from an order item.
            /// Whatever size holds at call time is what CreateFrom receives.
            /// </summary>
            internal IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem ProjectModifier(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem item) { return projector.CreateFrom(item, size); }
        }
    }
}
