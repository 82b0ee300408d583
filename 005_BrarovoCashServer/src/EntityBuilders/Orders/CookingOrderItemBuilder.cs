/*
 * Keeps the editable kitchen state of an order item on top of RootOrderItemBuilder: serve group,
 * mix flags, cooking, packing and delivery times, course, comment, size and a list of service
 * cheque numbers. Each setter returns early when the value is unchanged and otherwise calls
 * Invalidate, which every concrete subclass must supply. The three constructors either start a
 * fresh item with course 1 or copy every field from an existing ICookingOrderItem, keeping its id
 * or taking a new one. Update copies a snapshot into the fields directly, and ToRootOrderItem
 * hands off to the subclass's ToCookingOrderItem.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
	public abstract class CookingOrderItemBuilder : RootOrderItemBuilder, ICookingOrderItemBuilder
	{
		private int serveGroupNumber;

		private bool hasMix;
		private bool mixDeleted;

		private DateTime? cookingStartTime;
		private DateTime? cookingFinishTime;
		private DateTime? packedTime;
		private DateTime? deliverTime;

		private DateTime? autoServicePrintDelayStart;

		private bool cookingStartedByWaiter;
		private bool deliveredOrUndeliveredByUser;

		private int course;

		private IProductOrderItemComment comment;

		private TimeSpan? cookingRequiredTime;

		private IProductSize productSize;

		private Guid copiedFromItemId;

		private readonly NotifyChangesList<int> serviceCheques;

		#region Properties

		public int ServeGroupNumber
		{
			get { return serveGroupNumber; }
			set
			{
				// The equality guard means assigning the current value again never triggers
				// Invalidate, so callers can set values without checking them first.
				if (serveGroupNumber == value)
					return;

				serveGroupNumber = value;
				Invalidate();
			}
		}

		#region CookingOrderItem

		public bool HasMix
		{
			get { return hasMix; }
			set
			{
				if (hasMix == value)
					return;

				hasMix = value;
				Invalidate();
			}
		}

		public bool MixDeleted
		{
			get { return mixDeleted; }
			set
			{
				if (mixDeleted == value)
					return;

				mixDeleted = value;
				Invalidate();
			}
		}


		public DateTime? CookingStartTime
		{
			get { return cookingStartTime; }
			set
			{
				// Nullable comparison treats two nulls as equal, so clearing an already empty time
				// is a no-op, while null against a value counts as a change and invalidates.
				if (cookingStartTime == value)
					return;

				cookingStartTime = value;
				Invalidate();
			}
		}

		public DateTime? CookingFinishTime
		{
			get { return cookingFinishTime; }
			set
			{
				if (cookingFinishTime == value)
					return;

				cookingFinishTime = value;
				Invalidate();
			}
		}

		public DateTime? PackedTime
		{
			get { return packedTime; }
			set
			{
				if (packedTime == value)
					return;

				packedTime = value;
				Invalidate();
			}
		}

		public DateTime? DeliverTime
		{
			get { return deliverTime; }
			set
			{
				if (deliverTime == value)
					return;

				deliverTime = value;
				Invalidate();
			}
		}

		public DateTime? AutoServicePrintDelayStart
		{
			get { return autoServicePrintDelayStart; }
			set
			{
				if (autoServicePrintDelayStart == value)
					return;

				autoServicePrintDelayStart = value;
				Invalidate();
			}
		}


		public bool CookingStartedByWaiter
		{
			get { return cookingStartedByWaiter; }
			set
			{
				if (cookingStartedByWaiter == value)
					return;

				cookingStartedByWaiter = value;
				Invalidate();
			}
		}

		public bool DeliveredOrUndeliveredByUser
		{
			get { return deliveredOrUndeliveredByUser; }
			set
			{
				if (deliveredOrUndeliveredByUser == value)
					return;

				deliveredOrUndeliveredByUser = value;
				Invalidate();
			}
		}


		public int Course
		{
			get { return course; }
			set
			{
				if (course == value)
					return;

				course = value;
				Invalidate();
			}
		}

		public IProductOrderItemComment Comment
		{
			get { return comment; }
			set
			{
				// Interface-typed operands are compared by reference, so assigning a different
				// instance with identical content still invalidates.
				if (comment == value)
					return;

				comment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// There is no setter; callers edit this list in place. The list was created with this
		/// builder passed as its owner.
		/// </summary>
		public IList<int> ServiceCheques
		{
			get { return serviceCheques; }
		}

		public TimeSpan? CookingRequiredTime
		{
			get { return cookingRequiredTime; }
			set
			{
				if (cookingRequiredTime == value)
					return;

				cookingRequiredTime = value;
				Invalidate();
			}
		}

		public IProductSize ProductSize
		{
			get { return productSize; }
			set
			{
				// Compared by reference, and the copy constructors share the source's size
				// instance instead of cloning it as they do the comment.
				if (productSize == value)
					return;

				productSize = value;
				Invalidate();
			}
		}

		public Guid CopiedFromItemId
		{
			get { return copiedFromItemId; }
			set
			{
				if (copiedFromItemId == value)
					return;

				copiedFromItemId = value;
				Invalidate();
			}
		}

		#endregion CookingOrderItem

		#endregion Properties

		public CookingOrderItemBuilder(Guid id) : base(id)
		{
			// A new item starts at course 1; every other field keeps its default: 0, false, null
			// or Guid.Empty.
			this.course = 1;
			this.serviceCheques = new NotifyChangesList<int>(this, false);
		}

		public CookingOrderItemBuilder(ICookingOrderItem cookingOrderItem) : base(cookingOrderItem)
		{
			if (cookingOrderItem == null)
			{
				throw new ArgumentNullException("cookingOrderItem");
			}

			this.serveGroupNumber           = cookingOrderItem.ServeGroupNumber;
			this.hasMix                     = cookingOrderItem.HasMix;
			this.mixDeleted                 = cookingOrderItem.MixDeleted;
			this.cookingStartTime           = cookingOrderItem.CookingStartTime;
			this.cookingFinishTime          = cookingOrderItem.CookingFinishTime;
			this.packedTime                 = cookingOrderItem.PackedTime;
			this.deliverTime                = cookingOrderItem.DeliverTime;
			this.autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
			this.cookingStartedByWaiter     = cookingOrderItem.CookingStartedByWaiter;
			this.deliveredOrUndeliveredByUser = cookingOrderItem.DeliveredOrUndeliveredByUser;
			this.course                     = cookingOrderItem.Course;
			this.cookingRequiredTime        = cookingOrderItem.CookingRequiredTime;
			this.productSize                = cookingOrderItem.ProductSize;
			this.copiedFromItemId           = cookingOrderItem.CopiedFromItemId;
			// The new list is seeded with the source's cheque numbers, so later edits change this
			// builder's list, not the source collection.
			this.serviceCheques             = new NotifyChangesList<int>(this, cookingOrderItem.ServiceCheques, false);

			// The comment goes through Serializer.DeepClone rather than being shared like
			// ProductSize; a null comment stays null.
			this.comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone(cookingOrderItem.Comment);
		}

		/// <summary>
		/// Same copy as the constructor above, except the identity comes from id instead of the
		/// source item.
		/// </summary>
		public CookingOrderItemBuilder(Guid id, ICookingOrderItem cookingOrderItem) : base(id, cookingOrderItem)
		{
			if (cookingOrderItem == null)
			{
				throw new ArgumentNullException("cookingOrderItem");
			}
			this.serveGroupNumber = cookingOrderItem.ServeGroupNumber;
			this.hasMix = cookingOrderItem.HasMix;
			this.mixDeleted = cookingOrderItem.MixDeleted;
			this.cookingStartTime = cookingOrderItem.CookingStartTime;
			this.cookingFinishTime = cookingOrderItem.CookingFinishTime;
			this.packedTime = cookingOrderItem.PackedTime;
			this.deliverTime = cookingOrderItem.DeliverTime;
			this.autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
			this.cookingStartedByWaiter = cookingOrderItem.CookingStartedByWaiter;
			this.deliveredOrUndeliveredByUser = cookingOrderItem.DeliveredOrUndeliveredByUser;
			this.course = cookingOrderItem.Course;
			this.cookingRequiredTime = cookingOrderItem.CookingRequiredTime;
			this.productSize = cookingOrderItem.ProductSize;
			this.copiedFromItemId = cookingOrderItem.CopiedFromItemId;
			this.serviceCheques = new NotifyChangesList<int>(this, cookingOrderItem.ServiceCheques, false);

			this.comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone(cookingOrderItem.Comment);
		}

		#region IOrderItemBuilder<T> Members

		/// <summary>
		/// The cast after base.Update throws InvalidCastException if the item is not an
		/// ICookingOrderItem. Fields are assigned directly rather than through the setters, so none
		/// of these assignments calls Invalidate. The cheque list is refilled with Set, so
		/// references callers already hold stay on the same list object.
		/// </summary>
		public override void Update(IRootOrderItem rootOrderItem)
		{
			if (rootOrderItem == null)
				throw new ArgumentNullException("rootOrderItem");

			base.Update(rootOrderItem);

			var cookingOrderItem = (ICookingOrderItem)rootOrderItem;

			this.serveGroupNumber = cookingOrderItem.ServeGroupNumber;
			this.hasMix = cookingOrderItem.HasMix;
			this.mixDeleted = cookingOrderItem.MixDeleted;
			this.cookingStartTime = cookingOrderItem.CookingStartTime;
			this.cookingFinishTime = cookingOrderItem.CookingFinishTime;
			this.packedTime = cookingOrderItem.PackedTime;
			this.deliverTime = cookingOrderItem.DeliverTime;
			this.autoServicePrintDelayStart = cookingOrderItem.AutoServicePrintDelayStart;
			this.cookingStartedByWaiter = cookingOrderItem.CookingStartedByWaiter;
			this.deliveredOrUndeliveredByUser = cookingOrderItem.DeliveredOrUndeliveredByUser;
			this.course = cookingOrderItem.Course;
			this.cookingRequiredTime = cookingOrderItem.CookingRequiredTime;
			this.productSize = cookingOrderItem.ProductSize;
			this.copiedFromItemId = cookingOrderItem.CopiedFromItemId;
			serviceCheques.Set(cookingOrderItem.ServiceCheques);

			this.comment = cookingOrderItem.Comment == null ? null : Serializer.DeepClone(cookingOrderItem.Comment);
		}

		/// <summary>
		/// Sealed, so a subclass supplies only ToCookingOrderItem, and both conversion paths always
		/// build the same object.
		/// </summary>
		public sealed override IRootOrderItem ToRootOrderItem()
		{
			return ToCookingOrderItem();
		}

		#endregion

		#region ICookingOrderItem Members

		/// <summary>
		/// The explicit interface member returns the same list object as a read-only list, so it
		/// reflects every later edit.
		/// </summary>
		IReadOnlyList<int> ICookingOrderItem.ServiceCheques
		{
			get { return serviceCheques; }
		}

		#endregion

		/// <summary>
		/// Re-declared abstract so that every concrete subclass must define what a change does.
		/// </summary>
		public abstract override void Invalidate();

		public abstract ICookingOrderItem ToCookingOrderItem();
	}
}
