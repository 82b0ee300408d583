/*
 * Turns cash-server orders, reserves, deliveries, combos and cheque data into the template model
 * objects that Razor cheque templates read, and keeps maps so that one source entity can resolve
 * to one model. For orders, reserves and deliveries, ConvertOrGetConverted returns the model
 * stored by Register or else builds a new model and hands it this context; the new model is stored
 * only if Register is called for it. Order entries and kitchen order items can only be read back
 * through GetConverted, which throws until Register has run for that id. Combos are stored by
 * ConvertOrGetConverted itself on first conversion. All ChequeCommonInfo and CashChequeInfo
 * objects built here share the one WrapContext instance.
 */
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Razor {
    public sealed class ConvertContext {
        /// <summary>
        /// Orders, reserves and deliveries are keyed with EntityEqualityComparer.Default, not the
        /// key type's default equality, so whether two source objects count as the same key is
        /// decided by that comparer.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.Orders.IBaseOrder, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder> cashServerOrderToRazorOrder =
            new System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.Orders.IBaseOrder, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder>(Brarovo.Framework.Data.EntityEqualityComparer.Default);
        private readonly System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.IReserve, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve> cashServerReserveToRazorReserve =
            new System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.IReserve, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve>(Brarovo.Framework.Data.EntityEqualityComparer.Default);
        private readonly System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery> cashServerDeliveryToRazorDelivery =
            new System.Collections.Generic.Dictionary<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery>(Brarovo.Framework.Data.EntityEqualityComparer.Default);
        /// <summary>
        /// Order entries, kitchen order items and combos are keyed by their Guid id instead, so two
        /// source objects with equal ids share one slot.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderEntry> cashServerOrderEntryToRazorOrderEntry =
            new System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderEntry>();
        private readonly System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem> cashServerKitchenOrderItemToRazorKitchenOrderItem =
            new System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem>();
        private readonly System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCombo> cashServerOrderComboToRazorOrderCombo =
            new System.Collections.Generic.Dictionary<System.Guid, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCombo>();

        /// <summary>
        /// Created once per ConvertContext and passed to every ChequeCommonInfo and CashChequeInfo
        /// built here, so users, groups and cafe setup are wrapped through the same WrapContext.
        /// </summary>
        internal Brarovo.CashServer.Services.RmsEntityRazorWrappers.WrapContext WrapContext { get; } = new Brarovo.CashServer.Services.RmsEntityRazorWrappers.WrapContext();

        /// <summary>
        /// Both arguments must be non-null, and registering an order that the comparer treats as
        /// already present throws InvalidOperationException rather than replacing the earlier
        /// model.
        /// </summary>
        internal void Register(Brarovo.CashServer.Services.Data.Orders.IBaseOrder cashServerOrder, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder razorOrder) {
            if (cashServerOrder == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("cashServerOrder");
                throw exc;
            }
            if (razorOrder == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("razorOrder");
                throw exc;
            }
            if (this.cashServerOrderToRazorOrder.ContainsKey(cashServerOrder)) {
                throw new System.InvalidOperationException("Order already has been registered");
            }
            this.cashServerOrderToRazorOrder.Add(cashServerOrder, razorOrder);
        }

        /// <summary>
        /// A registered order returns its stored model; otherwise a new Order is built with this
        /// context.
        /// </summary>
        public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder ConvertOrGetConverted(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            if (order == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("order");
                throw exc;
            }
            if (this.cashServerOrderToRazorOrder.TryGetValue(order, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder result)) {
                return result;
            }

            // The new model is not added to the map here, so two calls for an unregistered order
            // give two different objects.
            result = new IxteMex.Views.Cheques.Razor.DataModels.Order(order, this);
            return result;
        }

        /// <summary>
        /// A null order yields null instead of the ArgumentNullException that ConvertOrGetConverted
        /// throws.
        /// </summary>
        public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder NullSafeConvertOrGetConverted(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            return order == null ? null : this.ConvertOrGetConverted(order);
        }

        /// <summary>
        /// Works like the order overload: nulls and a second registration of an equal reserve
        /// throw.
        /// </summary>
        internal void Register(Brarovo.CashServer.Services.Data.IReserve cashServerReserve, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve razorReserve) {
            if (cashServerReserve == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("cashServerReserve");
                throw exc;
            }
            if (razorReserve == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("razorReserve");
                throw exc;
            }
            if (this.cashServerReserveToRazorReserve.ContainsKey(cashServerReserve)) {
                throw new System.InvalidOperationException("Reserve already has been registered");
            }
            this.cashServerReserveToRazorReserve.Add(cashServerReserve, razorReserve);
        }

        /// <summary>
        /// Returns a registered reserve's model or builds an unstored Reserve model that receives
        /// this context.
        /// </summary>
        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve ConvertOrGetConverted(Brarovo.CashServer.Services.Data.IReserve reserve) {
            if (reserve == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("reserve");
                throw exc;
            }
            if (this.cashServerReserveToRazorReserve.TryGetValue(reserve, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve result)) {
                return result;
            }

            result = new IxteMex.Views.Cheques.Razor.DataModels.Reserve(reserve, this);
            return result;
        }

        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReserve NullSafeConvertOrGetConverted(Brarovo.CashServer.Services.Data.IReserve reserve) {
            return reserve == null ? null : this.ConvertOrGetConverted(reserve);
        }

        /// <summary>
        /// Same checks as the order and reserve overloads, applied to the delivery map.
        /// </summary>
        internal void Register(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder order, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery razorDelivery) {
            if (order == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("order");
                throw exc;
            }
            if (razorDelivery == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("razorDelivery");
                throw exc;
            }
            if (this.cashServerDeliveryToRazorDelivery.ContainsKey(order)) {
                throw new System.InvalidOperationException("Delivery already has been registered");
            }
            this.cashServerDeliveryToRazorDelivery.Add(order, razorDelivery);
        }

        /// <summary>
        /// Returns a registered delivery's model, or else a new unstored Delivery built with this
        /// context.
        /// </summary>
        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery ConvertOrGetConverted(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder order) {
            if (order == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("order");
                throw exc;
            }
            if (this.cashServerDeliveryToRazorDelivery.TryGetValue(order, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery result)) {
                return result;
            }

            result = new IxteMex.Views.Cheques.Razor.DataModels.Delivery(order, this);
            return result;
        }

        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery NullSafeConvertOrGetConverted(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder order) {
            return order == null ? null : this.ConvertOrGetConverted(order);
        }

        /// <summary>
        /// Stored under cashServerOrderEntry.Id, so a different entry object with the same Id is
        /// rejected as already registered.
        /// </summary>
        internal void Register(Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry cashServerOrderEntry, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderEntry razorOrderEntry) {
            if (cashServerOrderEntry == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("cashServerOrderEntry");
                throw exc;
            }
            if (razorOrderEntry == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("razorOrderEntry");
                throw exc;
            }
            if (this.cashServerOrderEntryToRazorOrderEntry.ContainsKey(cashServerOrderEntry.Id)) {
                throw new System.InvalidOperationException("Order entry already has been registered");
            }
            this.cashServerOrderEntryToRazorOrderEntry.Add(cashServerOrderEntry.Id, razorOrderEntry);
        }

        /// <summary>
        /// Lookup only: an unregistered id throws InvalidOperationException, and the cast throws
        /// InvalidCastException if the stored model is not a T.
        /// </summary>
        internal T GetConverted<T>(System.Guid orderEntryId) where T : IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderEntry {
            if (!this.cashServerOrderEntryToRazorOrderEntry.TryGetValue(orderEntryId, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderEntry orderEntry)) {
                throw new System.InvalidOperationException("Order entry not converted yet");
            }
            return (T)orderEntry;
        }

        /// <summary>
        /// An id for which IsEmpty is true is rejected with ArgumentOutOfRangeException before the
        /// null and duplicate checks.
        /// </summary>
        internal void Register(System.Guid cashServerKitchenOrderItemId, IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem razorKitchenOrderItem) {
            if (cashServerKitchenOrderItemId.IsEmpty()) {
                System.ArgumentOutOfRangeException exc = new System.ArgumentOutOfRangeException("cashServerKitchenOrderItemId", "cashServerKitchenOrderItemId cannot be empty");
                throw exc;
            }
            if (razorKitchenOrderItem == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("razorKitchenOrderItem");
                throw exc;
            }
            if (this.cashServerKitchenOrderItemToRazorKitchenOrderItem.ContainsKey(cashServerKitchenOrderItemId)) {
                throw new System.InvalidOperationException("Kitchen order item already has been registered");
            }
            this.cashServerKitchenOrderItemToRazorKitchenOrderItem.Add(cashServerKitchenOrderItemId, razorKitchenOrderItem);
        }

        /// <summary>
        /// Same empty-id check as Register; an id that was never registered throws instead of
        /// returning null.
        /// </summary>
        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem GetConverted(System.Guid kitchenOrderItemId) {
            if (kitchenOrderItemId.IsEmpty()) {
                System.ArgumentOutOfRangeException exc = new System.ArgumentOutOfRangeException("kitchenOrderItemId", "kitchenOrderItemId cannot be empty");
                throw exc;
            }
            if (!this.cashServerKitchenOrderItemToRazorKitchenOrderItem.TryGetValue(kitchenOrderItemId, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem kitchenOrderItem)) {
                throw new System.InvalidOperationException("Kitchen order item not converted yet");
            }
            return kitchenOrderItem;
        }

        /// <summary>
        /// Not cached: each call builds a new ChequeCommonInfo from the shared WrapContext.
        /// </summary>
        public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo Convert(ChequeCommonData data) {
            if (data == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("data");
                throw exc;
            }
            return new ChequeCommonInfo(data, this.WrapContext);
        }

        /// <summary>
        /// Company details are wrapped directly, without the WrapContext or any map.
        /// </summary>
        public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPaCompanyDetails Convert(Brarovo.CashServer.Services.Data.PaCompanyDetails details) {
            if (details == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("details");
                throw exc;
            }
            return new IxteMex.Views.Cheques.Razor.DataModels.PaCompanyDetailsWrapper(details);
        }

        /// <summary>
        /// Live cash cheque data and the past-order overload below both produce the same
        /// CashChequeInfo type, each call a new object.
        /// </summary>
        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICashChequeInfo Convert(CashChequeData data) {
            if (data == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("data");
                throw exc;
            }
            return new CashChequeInfo(data, this.WrapContext);
        }

        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICashChequeInfo Convert(Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto order) {
            if (order == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("order");
                throw exc;
            }
            return new CashChequeInfo(order, this.WrapContext);
        }

        /// <summary>
        /// Unlike orders, combos are cached here: the first call stores the new OrderCombo under
        /// combo.Id, and later calls with that Id return it even when given a different combo
        /// object.
        /// </summary>
        internal IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCombo ConvertOrGetConverted(Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo) {
            if (combo == null) {
                System.ArgumentNullException exc = new System.ArgumentNullException("combo");
                throw exc;
            }
            if (this.cashServerOrderComboToRazorOrderCombo.TryGetValue(combo.Id, out IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrderCombo result)) {
                return result;
            }

            result = new IxteMex.Views.Cheques.Razor.DataModels.OrderCombo(combo);
            this.cashServerOrderComboToRazorOrderCombo.Add(combo.Id, result);
            return result;
        }

        /// <summary>
        /// Copies every value in the constructor, so later changes to the ChequeCommonData are not
        /// seen by templates.
        /// </summary>
        private sealed class ChequeCommonInfo : IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo {
            internal ChequeCommonInfo(ChequeCommonData data, Brarovo.CashServer.Services.RmsEntityRazorWrappers.WrapContext context) {
                this.CurrentTime = data.CurrentTime;

                // The current user may be null and goes through the null-safe wrapper, while Group
                // uses the variant without the null check.
                this.CurrentUser = context.NullSafeWrapOrGetWrapped(data.CurrentUser);
                this.Group = context.WrapOrGetWrapped(data.Group);

                // CafeSetup is wrapped together with the corporate properties in one call.
                this.CafeSetup = context.Wrap(data.CafeSetup, data.CorporatedProps);

                // Only the terminal's FriendlyName is kept, not the terminal object.
                this.CurrentTerminal = data.CurrenTerminal.FriendlyName;
            }

            public System.DateTime CurrentTime { get; }

            public IxteMex.PrintTemplates.RmsEntityWrappers.IUser CurrentUser { get; }

            public IxteMex.PrintTemplates.RmsEntityWrappers.IGroup Group { get; }

            public IxteMex.PrintTemplates.RmsEntityWrappers.ICafeSetup CafeSetup { get; }

            public string CurrentTerminal { get; }
        }

        /// <summary>
        /// Two constructors fill the same properties, one from live cash cheque data and one from a
        /// past order.
        /// </summary>
        private sealed class CashChequeInfo : IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICashChequeInfo {
            internal CashChequeInfo(CashChequeData data, Brarovo.CashServer.Services.RmsEntityRazorWrappers.WrapContext context) {
                this.IsForReport = data.IsForReport;
                this.OperationTime = data.OperationTime;

                this.Cashier = context.NullSafeWrapOrGetWrapped(data.Cashier);
                this.Session = new IxteMex.Views.Cheques.Razor.DataModels.CafeSession(data.Session);
            }

            /// <summary>
            /// A past order is never a report cheque, and its close time becomes the operation
            /// time.
            /// </summary>
            internal CashChequeInfo(Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto order, Brarovo.CashServer.Services.RmsEntityRazorWrappers.WrapContext context) {
                this.IsForReport = false;
                this.OperationTime = order.CloseTime;

                // Cashier stays null when the past order has none.
                if (order.Cashier != null) {
                    this.Cashier = context.NullSafeWrapOrGetWrapped(order.Cashier);
                }
                // The session model is built from the past order itself rather than a session
                // object.
                this.Session = new IxteMex.Views.Cheques.Razor.DataModels.CafeSession(order);
            }

            public bool IsForReport { get; }

            public IxteMex.PrintTemplates.RmsEntityWrappers.IUser Cashier { get; }

            public System.DateTime OperationTime { get; }

            public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICafeSession Session { get; }
        }
    }
}
