/*
 * Holds the editable state of a combo within an order: action and program ids, name, amount,
 * price, guest, rank, size and a Guid-to-Guid map. Each setter skips unchanged values and
 * otherwise calls Invalidate, which only passes the notice on to Parent when one is attached. The
 * constructors and Update copy every field from an IOrderCombo, each making its own dictionary
 * copy. ToOrderCombo builds an OrderCombo from the current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
	internal sealed class OrderComboBuilder : IOrderComboBuilder
	{
		private readonly Guid id;

		private Guid sourceActionId;
		private Guid programId;
		private string name;
		private int amount;
		private decimal price;
		private Guid guestId;
		private int orderRank;
		/// <summary>
		/// Each copy path makes a new Dictionary, but the property setter stores whatever instance
		/// it is given.
		/// </summary>
		private Dictionary<Guid, Guid> orderRootItemsByGroups;
		private IProductSize size;

		#region Properties

		public Guid Id
		{
			get { return this.id; }
		}

		public Guid SourceActionId
		{
			get { return this.sourceActionId; }
			set
			{
				if (this.sourceActionId == value)
					return;

				this.sourceActionId = value;
				Invalidate();
			}
		}

		public Guid ProgramId
		{
			get { return this.programId; }
			set
			{
				if (this.programId == value)
					return;

				this.programId = value;
				Invalidate();
			}
		}

		public string Name
		{
			get { return this.name; }
			set
			{
				// String equality compares text, so assigning equal text held in a different
				// string instance does not invalidate.
				if (this.name == value)
					return;

				this.name = value;
				Invalidate();
			}
		}

		public int Amount
		{
			get { return this.amount; }
			set
			{
				if (this.amount == value)
					return;

				this.amount = value;
				Invalidate();
			}
		}

		public decimal Price
		{
			get { return this.price; }
			set
			{
				if (this.price == value)
					return;

				this.price = value;
				Invalidate();
			}
		}

		public Guid GuestId
		{
			get { return this.guestId; }
			set
			{
				if (this.guestId == value)
					return;

				this.guestId = value;
				Invalidate();
			}
		}

		public int OrderRank
		{
			get { return this.orderRank; }
			set
			{
				if (this.orderRank == value)
					return;

				this.orderRank = value;
				Invalidate();
			}
		}

		public Dictionary<Guid, Guid> OrderRootItemsByGroups
		{
			get { return this.orderRootItemsByGroups; }
			set
			{
				// Compared by reference only, so adding or removing entries through the getter
				// never calls Invalidate; only assigning another dictionary does.
				if (this.orderRootItemsByGroups == value) return;
				this.orderRootItemsByGroups = value;
				this.Invalidate();
			}
		}

		public IProductSize Size
		{
			get { return size; }
			set
			{
				if (size == value)
					return;

				size = value;
				Invalidate();
			}
		}

		#endregion Properties

		public OrderComboBuilder(Guid id)
		{
			this.id = id;
			// The map starts empty rather than null, so a fresh combo passes a dictionary to
			// ToOrderCombo; the other fields keep their defaults.
			this.orderRootItemsByGroups = new Dictionary<Guid, Guid>();
		}

		public OrderComboBuilder(IOrderCombo orderCombo)
		{
			if (orderCombo == null)
			{
				throw new ArgumentNullException("orderCombo");
			}

			this.id                    = orderCombo.Id;
			this.sourceActionId        = orderCombo.SourceActionId;
			this.programId             = orderCombo.ProgramId;
			this.name                  = orderCombo.Name;
			this.amount                = orderCombo.Amount;
			this.price                 = orderCombo.Price;
			this.guestId               = orderCombo.GuestId;
			this.orderRank             = orderCombo.OrderRank;
			this.size = orderCombo.Size;
			// ToDictionary builds a separate copy, so later edits on either side do not reach the
			// other. A null source map makes it throw.
			this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary(p => p.Key, p => p.Value);
		}

		public OrderComboBuilder(Guid id, IOrderCombo orderCombo)
		{
			if (orderCombo == null)
			{
				throw new ArgumentNullException("orderCombo");
			}

			this.id                    = id;
			this.sourceActionId        = orderCombo.SourceActionId;
			this.programId             = orderCombo.ProgramId;
			this.name                  = orderCombo.Name;
			this.amount                = orderCombo.Amount;
			this.price                 = orderCombo.Price;
			this.guestId               = orderCombo.GuestId;
			this.orderRank             = orderCombo.OrderRank;
			this.size = orderCombo.Size;
			this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary(p => p.Key, p => p.Value);
		}

		/// <summary>
		/// The id is left unchanged, and fields are assigned directly, so Update never calls
		/// Invalidate and Parent is not notified.
		/// </summary>
		public void Update(IOrderCombo orderCombo)
		{
			if (orderCombo == null)
			{
				throw new ArgumentNullException("orderCombo");
			}

			this.sourceActionId        = orderCombo.SourceActionId;
			this.programId             = orderCombo.ProgramId;
			this.name                  = orderCombo.Name;
			this.amount                = orderCombo.Amount;
			this.price                 = orderCombo.Price;
			this.guestId               = orderCombo.GuestId;
			this.orderRank             = orderCombo.OrderRank;
			this.size = orderCombo.Size;
			this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary(p => p.Key, p => p.Value);
		}

		/// <summary>
		/// Null until an owner assigns it; while it is null, changes notify nobody.
		/// </summary>
		public IEntityBuilder Parent { get; set; }

		public void Invalidate()
		{
			if (Parent != null)
			{
				Parent.Invalidate();
			}
		}

		public IOrderCombo ToOrderCombo()
		{
			// The builder's own dictionary instance is passed along with the current field values.
			return new OrderCombo(Id, SourceActionId, ProgramId, Name, Amount, Price, GuestId, OrderRank, OrderRootItemsByGroups, Size);
		}
	}
}
