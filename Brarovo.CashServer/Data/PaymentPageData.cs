/*
 * Carries what the payment screen needs once the orders being paid are locked: the orders, the
 * starting sum and payment type, the lock holders and the locked-objects token, and optional
 * delivery payment data. Per-order split details, including the cash register and taxation system,
 * come from the wrapped OrdersPaymentInfo and are not copied into this object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.InitializationData;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Transactions;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
	public sealed class PaymentPageData : IPaymentPageData
	{
		internal PaymentPageData(
			[NotNull] OrdersPaymentInfo ordersPaymentInfo,
			decimal initialSum,
			[CanBeNull] IPaymentType initialPaymentType,
			[NotNull] IDictionary<Guid, ILockHolder> lockHolders,
			[NotNull] ILockedObjectsToken token,
			[CanBeNull] DeliveryAdditionalPaymentData deliveryAdditionalPaymentData)
		{
			DeliveryAdditionalPaymentData = deliveryAdditionalPaymentData;
			this.ordersPaymentInfo = ordersPaymentInfo;
			InitialSum = initialSum;
			InitialPaymentType = initialPaymentType;
			LockHolders = lockHolders;
			LockedObjectsToken = token;
		}

		public ILockedObjectsToken LockedObjectsToken { get; private set; }

		/// <summary>
		/// Builds a fresh Orders collection on every read only to count it.
		/// </summary>
		public bool IsMultipleOrdersPayment => Orders.Count > 1;

		/// <summary>
		/// Copies the orders into a new list on each call, so callers get a read-only snapshot and
		/// cannot change the wrapped list.
		/// </summary>
		public ReadOnlyCollection<IBaseOrderEntity> Orders => new ReadOnlyCollection<IBaseOrderEntity>(ordersPaymentInfo.Orders.ToList());

		public decimal InitialSum { get; private set; }
		[CanBeNull] public IPaymentType InitialPaymentType { get; private set; }
		public IDictionary<Guid, ILockHolder> LockHolders { get; private set; }
		[CanBeNull] public DeliveryAdditionalPaymentData DeliveryAdditionalPaymentData { get; private set; }

		public OrderSplitInfo GetOrderSplitInfoFor(Guid orderId)
		{
			return ordersPaymentInfo.GetOrderSplitInfoFor(orderId);
		}

		/// <summary>
		/// Goes through GetOrderSplitInfoFor, as does GetTaxationSystemFor, so both read the same
		/// per-order split record.
		/// </summary>
		public ICashRegister GetCashRegisterFor(Guid orderId)
		{
			return GetOrderSplitInfoFor(orderId).CashRegister;
		}

		public TaxationSystem GetTaxationSystemFor(Guid orderId)
		{
			return GetOrderSplitInfoFor(orderId).TaxationSystem;
		}

		private readonly OrdersPaymentInfo ordersPaymentInfo;
	}
}
