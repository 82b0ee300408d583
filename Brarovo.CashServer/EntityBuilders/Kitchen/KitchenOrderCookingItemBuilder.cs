/*
 * Extends the kitchen order item builder with the state of an item that is actually cooked:
 * course, combo link, timing, serving group, guest, comment, size, per-status early amounts and
 * lists of zero-amount modifier data and service cheque numbers. Each setter that changes a value
 * calls the abstract Invalidate, so a concrete subclass decides which cached entity to drop and
 * whether to notify Parent. The copy constructor first lets the base copy the shared fields and
 * then copies the cooking-specific ones directly, without triggering Invalidate. Conversion is
 * routed so that subclasses implement only ToKitchenOrderCookingItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public abstract class KitchenOrderCookingItemBuilder : KitchenOrderItemBuilder
	{
		/// <summary>
		/// Redeclared as abstract so that each concrete cooking-item builder must supply its own
		/// Invalidate. The setters here depend on that method to discard whatever result the
		/// subclass caches.
		/// </summary>
		public abstract override void Invalidate();

		private int course;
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

		private IKitchenOrderCombo comboInfo;
		public IKitchenOrderCombo ComboInfo
		{
			get { return comboInfo; }
			set
			{
				// Reference comparison means that assigning a different but equal instance still
				// invalidates; only the very same object is ignored. Comment and ProductSize
				// behave the same way.
				if (ReferenceEquals(comboInfo, value))
					return;
				comboInfo = value;
				Invalidate();
			}
		}

		private string fastCode;
		public string FastCode
		{
			get { return fastCode; }
			set
			{
				if (fastCode == value)
					return;
				fastCode = value;
				Invalidate();
			}
		}

		private DateTime printTime;
		public DateTime PrintTime
		{
			get { return printTime; }
			set
			{
				if (printTime == value)
					return;
				printTime = value;
				Invalidate();
			}
		}

		private int serveGroupNumber;
		public int ServeGroupNumber
		{
			get { return serveGroupNumber; }
			set
			{
				if (serveGroupNumber == value)
					return;
				serveGroupNumber = value;
				Invalidate();
			}
		}

		private int orderRank;
		public int OrderRank
		{
			get { return orderRank; }
			set
			{
				if (orderRank == value)
					return;
				orderRank = value;
				Invalidate();
			}
		}

		private string guestName;
		public string GuestName
		{
			get { return guestName; }
			set
			{
				if (guestName == value)
					return;
				guestName = value;
				Invalidate();
			}
		}

		private DateTime? cookingCompleteTimeByCourse;
		public DateTime? CookingCompleteTimeByCourse
		{
			get { return cookingCompleteTimeByCourse; }
			set
			{
				if (cookingCompleteTimeByCourse == value)
					return;
				cookingCompleteTimeByCourse = value;
				Invalidate();
			}
		}

		private bool isCookingStarted;
		public bool IsCookingStarted
		{
			get { return isCookingStarted; }
			set
			{
				if (isCookingStarted == value)
					return;
				isCookingStarted = value;
				Invalidate();
			}
		}

		private IKitchenOrderProductItemComment comment;
		public IKitchenOrderProductItemComment Comment
		{
			get { return comment; }
			set
			{
				if (ReferenceEquals(comment, value))
					return;
				comment = value;
				Invalidate();
			}
		}

		private IProductSize productSize;
		public IProductSize ProductSize
		{
			get { return productSize; }
			set
			{
				if (ReferenceEquals(productSize, value))
					return;
				productSize = value;
				Invalidate();
			}
		}

		private IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts;
		public IReadOnlyDictionary<ProductProcessingStatus, decimal> EarlyProcessingAmounts
		{
			get { return earlyProcessingAmounts; }
			set
			{
				// Validation runs before the reference check, so even re-assigning the current
				// dictionary is checked and can throw. Null is accepted and clears the amounts.
				CheckEarlyProcessingAmounts(value);

				if (ReferenceEquals(earlyProcessingAmounts, value))
					return;
				earlyProcessingAmounts = value;
				Invalidate();
			}

		}

		private void CheckEarlyProcessingAmounts(IReadOnlyDictionary<ProductProcessingStatus, decimal> value)
		{
			if (value is null)
				return;

			// Every amount must be strictly positive. For example, a dictionary with one entry of
			// 0.5 passes, but one entry of 0 or -1 throws ArgumentOutOfRangeException and leaves
			// the field unchanged.
			if (value.Values.Any(i => i <= 0))
				throw new ArgumentOutOfRangeException(nameof(value), value, "Item amount cannot be less or equal 0");
		}

		private bool cookingStartedByWaiterStartAnimation;
		public bool CookingStartedByWaiterStartAnimation
		{
			get { return cookingStartedByWaiterStartAnimation; }
			set
			{
				if (cookingStartedByWaiterStartAnimation == value)
					return;
				cookingStartedByWaiterStartAnimation = value;
				Invalidate();
			}
		}

		private readonly IList<IZeroAmountModifierData> zeroAmountModifiersData;
		public IList<IZeroAmountModifierData> ZeroAmountModifiersData
		{
			get { return zeroAmountModifiersData; }
		}

		private readonly IList<int> serviceCheques;
		public IList<int> ServiceCheques
		{
			get { return serviceCheques; }
		}

		public KitchenOrderCookingItemBuilder(Guid id, Guid baseOrderItemId, IRestaurantSection kitchen, ICookingPlaceType cookingPlaceType)
			: base(id, baseOrderItemId, kitchen, cookingPlaceType)
		{
			earlyProcessingAmounts = null;
			
			zeroAmountModifiersData = new NotifyChangesList<IZeroAmountModifierData>(this, raiseParentInvalidated: false);
			serviceCheques = new NotifyChangesList<int>(this, raiseParentInvalidated: false);
		}

		public KitchenOrderCookingItemBuilder(IKitchenOrderCookingItem kitchenOrderCookingItem)
			: base(kitchenOrderCookingItem)
		{
			if (kitchenOrderCookingItem == null)
				throw new ArgumentNullException(nameof(kitchenOrderCookingItem));

			course = kitchenOrderCookingItem.Course;
			comboInfo = kitchenOrderCookingItem.ComboInfo;
			fastCode = kitchenOrderCookingItem.FastCode;
			printTime = kitchenOrderCookingItem.PrintTime;
			serveGroupNumber = kitchenOrderCookingItem.ServeGroupNumber;
			orderRank = kitchenOrderCookingItem.OrderRank;
			guestName = kitchenOrderCookingItem.GuestName;
			cookingCompleteTimeByCourse = kitchenOrderCookingItem.CookingCompleteTimeByCourse;
			isCookingStarted = kitchenOrderCookingItem.IsCookingStarted;
			comment = kitchenOrderCookingItem.Comment;
			productSize = kitchenOrderCookingItem.ProductSize;
			cookingStartedByWaiterStartAnimation = kitchenOrderCookingItem.CookingStartedByWaiterStartAnimation;

			zeroAmountModifiersData = new NotifyChangesList<IZeroAmountModifierData>(this, kitchenOrderCookingItem.ZeroAmountModifiersData, raiseParentInvalidated: false);
			serviceCheques = new NotifyChangesList<int>(this, kitchenOrderCookingItem.ServiceCheques, raiseParentInvalidated: false);

			// Copies the entries into a new Dictionary, so the builder does not share the source's
			// dictionary object; a null source value stays null.
			earlyProcessingAmounts = kitchenOrderCookingItem.EarlyProcessingAmounts?.ToDictionary(p => p.Key, p => p.Value);
		}

		public sealed override IKitchenOrderItem ToKitchenOrderItem()
		{
			// Sealed so that subclasses cannot override it; the generic conversion always returns
			// the result of the typed ToKitchenOrderCookingItem.
			return ToKitchenOrderCookingItem();
		}

		public abstract IKitchenOrderCookingItem ToKitchenOrderCookingItem();
	}
}
