using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Событие готовки заказа
	/// </summary>
	[DataClass("OrderCookingEvent")]
	public class OrderCookingEvent : CachedEntity
	{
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
		/// Время размещения заказа в очереди
		/// </summary>
		private DateTime? waitingTime;
		public DateTime? WaitingTime
		{
			get { return this.waitingTime; }
			set { this.waitingTime = value; }
		}

		/// <summary>
		/// Время начала приготовления
		/// </summary>
		private DateTime? cookingTime;
		public DateTime? CookingTime
		{
			get { return this.cookingTime; }
			set { this.cookingTime = value; }
		}

		/// <summary>
		/// Время приготовления
		/// </summary>
		private DateTime? readyTime;
		public DateTime? ReadyTime
		{
			get { return this.readyTime; }
			set { this.readyTime = value; }
		}

		/// <summary>
		/// Время упаковки
		/// </summary>
		private DateTime? packedTime;
		public DateTime? PackedTime
		{
			get { return this.packedTime; }
			set { this.packedTime = value; }
		}

		/// <summary>
		/// Время подачи
		/// </summary>
		private DateTime? servedTime;
		public DateTime? ServedTime
		{
			get { return this.servedTime; }
			set { this.servedTime = value; }
		}

		/// <summary>
		/// Внешние данные
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<string, string> publicExternalData = new Dictionary<string, string>();
		/// <summary>
		/// Read-only and created once, so the dictionary is never null and is changed in place.
		/// </summary>
		public Dictionary<string, string> PublicExternalData
		{
			get { return this.publicExternalData; }
		}

		/// <summary>
		/// Constructor for Hibernate only
		/// </summary>
		protected OrderCookingEvent()
		{}

		/// <summary>
		/// Stage times are stored as given, with no check that queue, cooking, ready, packed and
		/// served times are in order.
		/// </summary>
		public OrderCookingEvent(Guid id, Guid? orderId, DateTime? waitingTime, DateTime? cookingTime, DateTime? readyTime, DateTime? packedTime, DateTime? servedTime)
			: base(id)
		{
			this.orderId = orderId;
			this.waitingTime = waitingTime;
			this.cookingTime = cookingTime;
			this.readyTime = readyTime;
			this.packedTime = packedTime;
			this.servedTime = servedTime;
		}

		/// <summary>
		/// Only the id is set; all stage times stay null.
		/// </summary>
		public OrderCookingEvent(Guid id) : base(id) { }
	}
}
