/*
 * Base builder for items of a kitchen order, holding the fields common to all of them. These are
 * fixed identity and placement (Id, BaseOrderItemId, Kitchen, CookingPlaceType) and mutable
 * processing state: timestamps per processing stage, status, deletion, external data and revision.
 * Each mutable setter skips equal values and otherwise calls the abstract Invalidate, leaving
 * caching and Parent notification to subclasses. It can be created empty from identity and
 * placement, or copied from an existing IKitchenOrderItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders;

namespace Brarovo.CashServer.EntityBuilders.Kitchen
{
	public abstract class KitchenOrderItemBuilder : IEntityBuilder
	{
		/// <summary>
		/// Derived from DeleteTime, so setting DeleteTime to a value marks the item deleted and
		/// setting it back to null restores it.
		/// </summary>
		public bool Deleted
		{
			get { return deleteTime != null; }
		}

		public IEntityBuilder Parent { get; set; }

		private readonly Guid id;
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// Identity and placement fields are readonly, so they can only be set through a
		/// constructor and never cause Invalidate.
		/// </summary>
		private readonly Guid baseOrderItemId;
		public Guid BaseOrderItemId
		{
			get { return baseOrderItemId; }
		}

		private readonly IRestaurantSection kitchen;
		public IRestaurantSection Kitchen
		{
			get { return kitchen; }
		}

		private readonly ICookingPlaceType cookingPlaceType;
		public ICookingPlaceType CookingPlaceType
		{
			get { return cookingPlaceType; }
		}

		private DateTime? deleteTime;
		public DateTime? DeleteTime
		{
			get { return deleteTime; }
			set
			{
				if (deleteTime == value)
					return;
				deleteTime = value;
				Invalidate();
			}
		}

		private TimeSpan? cookingTime;
		public TimeSpan? CookingTime
		{
			get { return cookingTime; }
			set
			{
				if (cookingTime == value)
					return;
				cookingTime = value;
				Invalidate();
			}
		}

		private ProductProcessingStatus processingStatus;
		public ProductProcessingStatus ProcessingStatus
		{
			get { return processingStatus; }
			set
			{
				if (processingStatus == value)
					return;
				processingStatus = value;
				Invalidate();
			}
		}

		private DateTime? processing1BeginTime;
		public DateTime? Processing1BeginTime
		{
			get { return processing1BeginTime; }
			set
			{
				if (processing1BeginTime == value)
					return;
				processing1BeginTime = value;
				Invalidate();
			}
		}

		private DateTime? processing2BeginTime;
		public DateTime? Processing2BeginTime
		{
			get { return processing2BeginTime; }
			set
			{
				if (processing2BeginTime == value)
					return;
				processing2BeginTime = value;
				Invalidate();
			}
		}

		private DateTime? processing3BeginTime;
		public DateTime? Processing3BeginTime
		{
			get { return processing3BeginTime; }
			set
			{
				if (processing3BeginTime == value)
					return;
				processing3BeginTime = value;
				Invalidate();
			}
		}

		private DateTime? processing4BeginTime;
		public DateTime? Processing4BeginTime
		{
			get { return processing4BeginTime; }
			set
			{
				if (processing4BeginTime == value)
					return;
				processing4BeginTime = value;
				Invalidate();
			}
		}

		private DateTime? processingCompletedTime;
		public DateTime? ProcessingCompletedTime
		{
			get { return processingCompletedTime; }
			set
			{
				if (processingCompletedTime == value)
					return;
				processingCompletedTime = value;
				Invalidate();
			}
		}

		private DateTime? serveTime;
		public DateTime? ServeTime
		{
			get { return serveTime; }
			set
			{
				if (serveTime == value)
					return;
				serveTime = value;
				Invalidate();
			}
		}

		private DateTime? estimatedCookingBeginTime;
		public DateTime? EstimatedCookingBeginTime
		{
			get { return estimatedCookingBeginTime; }
			set
			{
				if (estimatedCookingBeginTime == value)
					return;
				estimatedCookingBeginTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Only assigning a different dictionary object invalidates. Adding or removing entries in
		/// the current dictionary does not go through this setter and does not call Invalidate.
		/// </summary>
		private Dictionary<string, ExternalDataItem> externalData;
		public Dictionary<string, ExternalDataItem> ExternalData
		{
			get { return externalData; }
			set
			{
				if (ReferenceEquals(externalData, value))
					return;
				externalData = value;
				Invalidate();
			}
		}

		private int revision;
		public int Revision
		{
			get { return revision; }
			set
			{
				if (revision == value)
					return;
				revision = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Kitchen and cookingPlaceType must be non-null here. ExternalData starts as an empty
		/// dictionary rather than null.
		/// </summary>
		public KitchenOrderItemBuilder(Guid id, Guid baseOrderItemId, IRestaurantSection kitchen, ICookingPlaceType cookingPlaceType)
		{
			if (kitchen == null)
				throw new ArgumentNullException("kitchen");
			if (cookingPlaceType == null)
				throw new ArgumentNullException("cookingPlaceType");
			this.id = id;
			this.baseOrderItemId = baseOrderItemId;
			this.kitchen = kitchen;
			this.cookingPlaceType = cookingPlaceType;
			externalData = new Dictionary<string, ExternalDataItem>();
		}

		/// <summary>
		/// Fields are assigned directly so that the abstract Invalidate is not called from this
		/// constructor.
		/// </summary>
		public KitchenOrderItemBuilder(IKitchenOrderItem kitchenOrderItem)
		{
			if (kitchenOrderItem == null)
				throw new ArgumentNullException("kitchenOrderItem");
			id = kitchenOrderItem.Id;
			baseOrderItemId = kitchenOrderItem.BaseOrderItemId;
			kitchen = kitchenOrderItem.Kitchen;
			cookingPlaceType = kitchenOrderItem.CookingPlaceType;
			deleteTime = kitchenOrderItem.DeleteTime;
			cookingTime = kitchenOrderItem.CookingTime;
			processingStatus = kitchenOrderItem.ProcessingStatus;
			processing1BeginTime = kitchenOrderItem.Processing1BeginTime;
			processing2BeginTime = kitchenOrderItem.Processing2BeginTime;
			processing3BeginTime = kitchenOrderItem.Processing3BeginTime;
			processing4BeginTime = kitchenOrderItem.Processing4BeginTime;
			processingCompletedTime = kitchenOrderItem.ProcessingCompletedTime;
			serveTime = kitchenOrderItem.ServeTime;
			estimatedCookingBeginTime = kitchenOrderItem.EstimatedCookingBeginTime;
			revision = kitchenOrderItem.Revision;
			// A new Dictionary is built from the source entries, so replacing or editing this
			// builder's dictionary does not affect the source's. If the source's ExternalData is
			// null, ToDictionary throws ArgumentNullException.
			externalData = kitchenOrderItem.ExternalData.ToDictionary(p => p.Key, p => p.Value);
		}

		/// <summary>
		/// Called by every setter after a real change; implementations are expected to drop any
		/// cached built item.
		/// </summary>
		public abstract void Invalidate();

		public abstract IKitchenOrderItem ToKitchenOrderItem();
	}
}
