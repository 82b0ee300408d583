/*
 * Holds the editable state of a kitchen order combo: the combo it refers to and a list of Guids.
 * It produces an IKitchenOrderCombo lazily and caches it. Changing Combo calls Invalidate, which
 * clears that cache and forwards the call to Parent. The copy constructor may keep the source as
 * the cache, so converting an unchanged copy returns the original object.
 */
using System;

using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public sealed class KitchenOrderComboBuilder : IEntityBuilder
	{
		private readonly Guid id;
		public Guid Id
		{
			get { return id; }
		}

		private IOrderCombo combo;
		public IOrderCombo Combo
		{
			get { return combo; }
			set
			{
				if (combo == value)
					return;
				combo = value;
				Invalidate();
			}
		}

		private readonly System.Collections.Generic.IList<Guid> items;
		public System.Collections.Generic.IList<Guid> Items
		{
			get { return items; }
		}

		public KitchenOrderComboBuilder(Guid id)
		{
			this.id = id;
			items = new NotifyChangesList<Guid>(this, raiseParentInvalidated: false);
		}

		public KitchenOrderComboBuilder(IKitchenOrderCombo kitchenOrderCombo)
		{
			if (kitchenOrderCombo == null)
				throw new ArgumentNullException(nameof(kitchenOrderCombo));

			// Only a source that is not itself a builder is reused as the cached result; otherwise
			// the first ToKitchenOrderCombo call constructs a new KitchenOrderCombo.
			if (!(kitchenOrderCombo is IEntityBuilder))
				this.kitchenOrderCombo = kitchenOrderCombo;

			id = kitchenOrderCombo.Id;
			combo = kitchenOrderCombo.Combo;
			items = new NotifyChangesList<Guid>(this, kitchenOrderCombo.Items, raiseParentInvalidated: false);
		}

		public IEntityBuilder Parent { get; set; }
		public void Invalidate()
		{
			kitchenOrderCombo = null;
			if (Parent != null)
				Parent.Invalidate();
		}

		/// <summary>
		/// Null means no valid snapshot exists; set either by the copy constructor or by
		/// ToKitchenOrderCombo, and cleared by Invalidate.
		/// </summary>
		private IKitchenOrderCombo kitchenOrderCombo;
		public IKitchenOrderCombo ToKitchenOrderCombo()
		{
			return kitchenOrderCombo ??
				(kitchenOrderCombo = new KitchenOrderCombo(Id, Combo, Items));
		}
	}
}
