/*
 * An immutable record of a kitchen state waiting to be applied to one order item. It also carries
 * the id of the order that item belongs to. KitchenItemsDelayedData keeps these records in its
 * Items list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Kitchen;

namespace Brarovo.CashServer.Data.Kitchen
{
	[Serializable]
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Используется сериализатором")]
	public sealed class KitchenItemsDelayedStateToSet
	{
		private readonly Guid orderId;
		private readonly Guid orderItemId;
		private readonly KitchenStateToSet state;

		private KitchenItemsDelayedStateToSet()
		{
		}

		/// <summary>
		/// The item id comes before the order id, the reverse of the field order, and both are
		/// Guid, so swapped arguments compile silently.
		/// </summary>
		public KitchenItemsDelayedStateToSet(Guid orderItemId, Guid orderId, KitchenStateToSet state)
		{
			this.orderItemId = orderItemId;
			this.orderId = orderId;
			this.state = state;
		}

		public KitchenStateToSet State
		{
			get
			{
				return state;
			}
		}

		public Guid OrderItemId
		{
			get
			{
				return orderItemId;
			}
		}

		public Guid OrderId
		{
			get
			{
				return orderId;
			}
		}
	}
}
