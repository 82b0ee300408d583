/*
 * Converts cash-server orders, reserves, deliveries, order entries, kitchen items and combos into
 * the model objects that Razor cheque templates use, and keeps identity maps so one source entity
 * maps to one model object per context. Orders, reserves and deliveries are matched by
 * EntityEqualityComparer; order entries, kitchen items and combos are matched by Guid. For orders,
 * reserves and deliveries, ConvertOrGetConverted only returns a cached object after Register has
 * stored it, and a second Register for the same entity throws. Order entries and kitchen items can
 * only be read back after they have been registered. Every conversion shares one WrapContext for
 * wrapping RMS entities such as users and groups.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IDishOrderEntry = Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;

namespace Brarovo.CashServer.Cheques.Razor
{
	public sealed class ConvertContext
	{
		public ConvertContext()
		{
		}

		/// <summary>
		/// Keyed by EntityEqualityComparer rather than reference, so two instances of the same
		/// order entity resolve to the same Razor order.
		/// </summary>
		private readonly Dictionary<IBaseOrder, IOrder> cashServerOrderToRazorOrder =
			new Dictionary<IBaseOrder, IOrder>(EntityEqualityComparer.Default);

		private readonly Dictionary<Services.Data.IReserve, IReserve> cashServerReserveToRazorReserve =
			new Dictionary<Services.Data.IReserve, IReserve>(EntityEqualityComparer.Default);

		private readonly Dictionary<IDeliveryOrder, IDelivery> cashServerDeliveryToRazorDelivery =
			new Dictionary<IDeliveryOrder, IDelivery>(EntityEqualityComparer.Default);

		/// <summary>
		/// Order entries are keyed by their Id, so lookups need only the Guid and not the entry
		/// object.
		/// </summary>
		private readonly Dictionary<Guid, IOrderEntry> cashServerOrderEntryToRazorOrderEntry = new Dictionary<Guid, IOrderEntry>();

		private readonly Dictionary<Guid, IKitchenOrderItem> cashServerKitchenOrderItemToRazorKitchenOrderItem =
			new Dictionary<Guid, IKitchenOrderItem>();

		private readonly Dictionary<Guid, IOrderCombo> cashServerOrderComboToRazorOrderCombo = new Dictionary<Guid, IOrderCombo>();

		/// <summary>
		/// One WrapContext per ConvertContext; every Convert call and nested wrapper goes through
		/// it, so entity wrappers are shared within one conversion.
		/// </summary>
		internal WrapContext WrapContext { get; } = new WrapContext();

		/// <summary>
		/// Throws when the order is already registered, so each order can be registered only once
		/// per context.
		/// </summary>
		internal void Register(IBaseOrder cashServerOrder, IOrder razorOrder)
		{
			if (cashServerOrder == null)
				throw new ArgumentNullException("cashServerOrder");
			if (razorOrder == null)
				throw new ArgumentNullException("razorOrder");
			if (cashServerOrderToRazorOrder.ContainsKey(cashServerOrder))
				throw new InvalidOperationException("Order already has been registered");
			cashServerOrderToRazorOrder.Add(cashServerOrder, razorOrder);
		}

		public IOrder ConvertOrGetConverted(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (cashServerOrderToRazorOrder.TryGetValue(order, out var ret))
				return ret;
			// The new Order is not added to the dictionary here; it becomes cached only through a
			// Register call, and until then each call builds another Order.
			ret = new Order(order, this);
			return ret;
		}

		/// <summary>
		/// Returns null for a null order instead of throwing, for optional references.
		/// </summary>
		public IOrder NullSafeConvertOrGetConverted(IBaseOrder order)
		{
			if (order != null)
				return ConvertOrGetConverted(order);
			return null;
		}

		internal void Register(Services.Data.IReserve cashServerReserve, IReserve razorReserve)
		{
			if (cashServerReserve == null)
				throw new ArgumentNullException("cashServerReserve");
			if (razorReserve == null)
				throw new ArgumentNullException("razorReserve");
			if (cashServerReserveToRazorReserve.ContainsKey(cashServerReserve))
				throw new InvalidOperationException("Reserve already has been registered");
			cashServerReserveToRazorReserve.Add(cashServerReserve, razorReserve);
		}

		internal IReserve ConvertOrGetConverted(Services.Data.IReserve reserve)
		{
			if (reserve == null)
				throw new ArgumentNullException("reserve");
			if (cashServerReserveToRazorReserve.TryGetValue(reserve, out var ret))
				return ret;

			// As with orders, the new Reserve is returned without being stored here; caching
			// depends on Register.
			ret = new Reserve(reserve, this);
			return ret;
		}

		internal IReserve NullSafeConvertOrGetConverted(Services.Data.IReserve reserve)
		{
			if (reserve != null)
				return ConvertOrGetConverted(reserve);
			return null;
		}

		internal void Register(IDeliveryOrder order, IDelivery razorDelivery)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (razorDelivery == null)
				throw new ArgumentNullException("razorDelivery");
			if (cashServerDeliveryToRazorDelivery.ContainsKey(order))
				throw new InvalidOperationException("Delivery already has been registered");
			cashServerDeliveryToRazorDelivery.Add(order, razorDelivery);
		}

		internal IDelivery ConvertOrGetConverted(IDeliveryOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (cashServerDeliveryToRazorDelivery.TryGetValue(order, out var ret))
				return ret;
			// The new Delivery is not cached by this method; only Register(IDeliveryOrder,
			// IDelivery) stores it.
			ret = new Delivery(order, this);
			return ret;
		}

		internal IDelivery NullSafeConvertOrGetConverted(IDeliveryOrder order)
		{
			if (order != null)
				return ConvertOrGetConverted(order);
			return null;
		}

		/// <summary>
		/// Keyed by cashServerOrderEntry.Id, so a different entry object with the same Id counts as
		/// a duplicate and throws.
		/// </summary>
		internal void Register(IDishOrderEntry cashServerOrderEntry, IOrderEntry razorOrderEntry)
		{
			if (cashServerOrderEntry == null)
				throw new ArgumentNullException("cashServerOrderEntry");
			if (razorOrderEntry == null)
				throw new ArgumentNullException("razorOrderEntry");
			if (cashServerOrderEntryToRazorOrderEntry.ContainsKey(cashServerOrderEntry.Id))
				throw new InvalidOperationException("Order entry already has been registered");
			cashServerOrderEntryToRazorOrderEntry.Add(cashServerOrderEntry.Id, razorOrderEntry);
		}

		/// <summary>
		/// Throws when the entry has not been registered. The cast to T throws InvalidCastException
		/// if the registered entry is of a different model type.
		/// </summary>
		internal T GetConverted<T>(Guid orderEntryId) where T : IOrderEntry
		{
			if (!cashServerOrderEntryToRazorOrderEntry.TryGetValue(orderEntryId, out var converted))
				throw new InvalidOperationException("Order entry not converted yet");
			return (T)converted;
		}

		/// <summary>
		/// Unlike GetConverted, returns default (null for reference types) when nothing is
		/// registered for the Id. A registered entry of the wrong type still throws on the cast.
		/// </summary>
		internal T TryGetConverted<T>(Guid orderEntryId) where T : IOrderEntry =>
			cashServerOrderEntryToRazorOrderEntry.TryGetValue(orderEntryId, out var converted) ? (T) converted : default;
		

		internal void Register(Guid cashServerKitchenOrderItemId, IKitchenOrderItem razorKitchenOrderItem)
		{
			// Guid.Empty is rejected here and in GetConverted, so no kitchen item can be stored or
			// looked up under the empty Guid.
			if (cashServerKitchenOrderItemId.IsEmpty())
				throw new ArgumentOutOfRangeException("cashServerKitchenOrderItemId", "cashServerKitchenOrderItemId cannot be empty");
			if (razorKitchenOrderItem == null)
				throw new ArgumentNullException("razorKitchenOrderItem");
			if (cashServerKitchenOrderItemToRazorKitchenOrderItem.ContainsKey(cashServerKitchenOrderItemId))
				throw new InvalidOperationException("Kitchen order item already has been registered");
			cashServerKitchenOrderItemToRazorKitchenOrderItem.Add(cashServerKitchenOrderItemId, razorKitchenOrderItem);
		}

		internal IKitchenOrderItem GetConverted(Guid kitchenOrderItemId)
		{
			if (kitchenOrderItemId.IsEmpty())
				throw new ArgumentOutOfRangeException("kitchenOrderItemId", "kitchenOrderItemId cannot be empty");
			if (!cashServerKitchenOrderItemToRazorKitchenOrderItem.TryGetValue(kitchenOrderItemId, out var converted))
				throw new InvalidOperationException("Kitchen order item not converted yet");
			return converted;
		}

		/// <summary>
		/// Builds a new wrapper on every call with no caching, although the entity wrappers inside
		/// come from the shared WrapContext.
		/// </summary>
		public IChequeCommonInfo Convert(ChequeCommonData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			return new ChequeCommonInfo(data, WrapContext);
		}

		public IPaCompanyDetails Convert(Services.Data.PaCompanyDetails details)
		{
			if (details == null)
				throw new ArgumentNullException("details");
			return new PaCompanyDetailsWrapper(details);
		}

		/// <summary>
		/// Like the other Convert overloads, this returns a new object on each call.
		/// </summary>
		internal ICashChequeInfo Convert(CashChequeData data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			return new CashChequeInfo(data, WrapContext);
		}

		internal ICashChequeInfo Convert(Services.Data.PastOrders.PastOrderDto order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			return new CashChequeInfo(order, WrapContext);
		}

		/// <summary>
		/// Copies all values at construction, so later changes to the source ChequeCommonData are
		/// not reflected.
		/// </summary>
		private sealed class ChequeCommonInfo : IChequeCommonInfo
		{
			internal ChequeCommonInfo(ChequeCommonData data, WrapContext context)
			{
				CurrentTime = data.CurrentTime;
				// The current user may be null and then stays null, but Group goes through
				// WrapOrGetWrapped, which is not the null-safe variant.
				CurrentUser = context.NullSafeWrapOrGetWrapped(data.CurrentUser);
				Group = context.WrapOrGetWrapped(data.Group);
				CafeSetup = context.Wrap(data.CafeSetup, data.CorporatedProps);
				CurrentTerminal = data.CurrenTerminal.FriendlyName;
			}

			public DateTime CurrentTime { get; }
			public IxteMex.PrintTemplates.RmsEntityWrappers.IUser CurrentUser { get; }
			public IxteMex.PrintTemplates.RmsEntityWrappers.IGroup Group { get; }
			public IxteMex.PrintTemplates.RmsEntityWrappers.ICafeSetup CafeSetup { get; }
			public string CurrentTerminal { get; }
		}

		/// <summary>
		/// Cash cheque details built either from live cheque data or from a past order; both paths
		/// fill the same properties.
		/// </summary>
		private sealed class CashChequeInfo : ICashChequeInfo
		{
			internal CashChequeInfo(CashChequeData data, WrapContext context)
			{
				IsForReport = data.IsForReport;
				OperationTime = data.OperationTime;
				Cashier = context.NullSafeWrapOrGetWrapped(data.Cashier);
				Session = new CafeSession(data.Session);
			}

			internal CashChequeInfo(Services.Data.PastOrders.PastOrderDto order, WrapContext context)
			{
				// A cheque rebuilt from a past order is never a report cheque, and its operation
				// time is the order's close time.
				IsForReport = false;
				OperationTime = order.CloseTime;
				// When the past order has no cashier, Cashier stays null.
				if (order.Cashier != null)
					Cashier = context.NullSafeWrapOrGetWrapped(order.Cashier);
				Session = new CafeSession(order);
			}

			public bool IsForReport { get; }
			public IxteMex.PrintTemplates.RmsEntityWrappers.IUser Cashier { get; }
			public DateTime OperationTime { get; }
			public ICafeSession Session { get; }
		}

		/// <summary>
		/// Unlike orders and entries, a combo is cached here on first conversion, so repeated calls
		/// with the same combo Id return the same object without any Register call.
		/// </summary>
		internal IOrderCombo ConvertOrGetConverted(Services.Data.Orders.IOrderCombo combo)
		{
			if (combo == null)
				throw new ArgumentNullException("combo");
			if (cashServerOrderComboToRazorOrderCombo.TryGetValue(combo.Id, out var ret))
				return ret;
			ret = new OrderCombo(combo);
			cashServerOrderComboToRazorOrderCombo.Add(combo.Id, ret);
			return ret;
		}
	}
}
