using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Событие приготовления позиции заказа
	/// </summary>
	[DataClass("ItemCookingEvent")]
	public class ItemCookingEvent : CachedEntity
	{
		/// <summary>
		/// ID позиции заказа
		/// </summary>
		private Guid? saleItemId;
		public Guid? SaleItemId
		{
			get { return this.saleItemId; }
			set { this.saleItemId = value; }
		}

		/// <summary>
		/// ID заказа
		/// </summary>
		private Guid? orderId;
		public Guid? OrderId
		{
			get { return this.orderId; }
			set { this.orderId = value; }
		}

		/// <summary>
		/// Номер подачи
		/// </summary>
		private int serveNumber;
		/// <summary>
		/// A plain int, so an unset serve number reads as 0 rather than null.
		/// </summary>
		public int ServeNumber
		{
			get { return this.serveNumber; }
			set { this.serveNumber = value; }
		}

		/// <summary>
		/// Блюдо
		/// </summary>
		private Product dish;
		public Product Dish
		{
			get { return this.dish; }
			set { this.dish = value; }
		}

		/// <summary>
		/// Количество
		/// </summary>
		private decimal? amount;
		public decimal? Amount
		{
			get { return this.amount; }
			set { this.amount = value; }
		}

		/// <summary>
		/// Время начала приготовления (станция 1, DD)
		/// </summary>
		private DateTime? startCooking1Time;
		public DateTime? StartCooking1Time
		{
			get { return this.startCooking1Time; }
			set { this.startCooking1Time = value; }
		}

		/// <summary>
		/// Время начала приготовления (станция 2, EXP1)
		/// </summary>
		private DateTime? startCooking2Time;
		public DateTime? StartCooking2Time
		{
			get { return this.startCooking2Time; }
			set { this.startCooking2Time = value; }
		}

		/// <summary>
		/// Время начала приготовления (станция 3, EXP2)
		/// </summary>
		private DateTime? startCooking3Time;
		public DateTime? StartCooking3Time
		{
			get { return this.startCooking3Time; }
			set { this.startCooking3Time = value; }
		}

		/// <summary>
		/// Время начала приготовления (станция 4, SExp1)
		/// </summary>
		private DateTime? startCooking4Time;
		public DateTime? StartCooking4Time
		{
			get { return this.startCooking4Time; }
			set { this.startCooking4Time = value; }
		}

		/// <summary>
		/// Время приготовления (плановое)
		/// </summary>
		private DateTime? readyEstimatedTime;
		public DateTime? ReadyEstimatedTime
		{
			get { return this.readyEstimatedTime; }
			set { this.readyEstimatedTime = value; }
		}

		/// <summary>
		/// Время приготовления (фактическое)
		/// </summary>
		private DateTime? readyTime;
		public DateTime? ReadyTime
		{
			get { return this.readyTime; }
			set { this.readyTime = value; }
		}

		/// <summary>
		/// Время подачи (плановое)
		/// </summary>
		private DateTime? feedEstimatedTime;
		public DateTime? FeedEstimatedTime
		{
			get { return this.feedEstimatedTime; }
			set { this.feedEstimatedTime = value; }
		}

		/// <summary>
		/// Время подачи (фактическое)
		/// </summary>
		private DateTime? feedTime;
		public DateTime? FeedTime
		{
			get { return this.feedTime; }
			set { this.feedTime = value; }
		}

		/// <summary>
		/// Внешние данные
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<string, string> publicExternalData = new Dictionary<string, string>();
		/// <summary>
		/// Created once and read-only, so entries are edited in place; the dictionary is never
		/// null.
		/// </summary>
		public Dictionary<string, string> PublicExternalData
		{
			get { return this.publicExternalData; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected ItemCookingEvent()
		{}

		/// <summary>
		/// Every time is optional and stored as given; nothing checks that start, ready and feed
		/// times are in order.
		/// </summary>
		public ItemCookingEvent(Guid id, Guid? saleItemId, Guid? orderId, int serveNumber, Product dish, decimal? amount, DateTime? startCooking1Time, DateTime? startCooking2Time, DateTime? startCooking3Time, DateTime? startCooking4Time, DateTime? readyEstimatedTime, DateTime? readyTime, DateTime? feedEstimatedTime, DateTime? feedTime)
			: base(id)
		{
			this.saleItemId = saleItemId;
			this.orderId = orderId;
			this.serveNumber = serveNumber;
			this.dish = dish;
			this.amount = amount;
			this.startCooking1Time = startCooking1Time;
			this.startCooking2Time = startCooking2Time;
			this.startCooking3Time = startCooking3Time;
			this.startCooking4Time = startCooking4Time;
			this.readyEstimatedTime = readyEstimatedTime;
			this.readyTime = readyTime;
			this.feedEstimatedTime = feedEstimatedTime;
			this.feedTime = feedTime;
		}

		/// <summary>
		/// Only the id is set; serve number stays 0 and all times and references stay null.
		/// </summary>
		public ItemCookingEvent(Guid id) : base(id) { }
	}
}
