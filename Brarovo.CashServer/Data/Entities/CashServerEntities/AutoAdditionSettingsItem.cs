using System;
using System.Collections.Generic;
using Brarovo.Common.Interfaces;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Элементы настроек автододавления.
	/// </summary>
	public sealed class AutoAdditionSettingsItem : IAutoAdditionSettingsItem
	{
		/// <summary>
		/// ид продукта.
		/// </summary>
		private readonly Guid productId;

		/// <summary>
		/// тип автододавления.
		/// </summary>
		private readonly AutoAdditionType autoAdditionType;

		/// <summary>Количество заказов для автододавления.</summary>
		private readonly decimal quantity;

		/// <summary>
		/// условия автододавления.
		/// </summary>
		private readonly IList<Guid> initiatorProductsId = new List<Guid>();

		/// <summary>
		/// Запись помечена как удаленная
		/// </summary>
		private readonly bool deleted;

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		public AutoAdditionSettingsItem() { }

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		/// <param name="productId"> Ид Продукта</param>
		/// <param name="autoAdditionType"> Тип автододавления.</param>
		/// <param name="quantity"> Количество.</param>
		/// <param name="initiatorProductsId"> ТриггерныеПродуты-триггеры автододавления.</param>
		/// <param name="deleted"> Помечена как удаленная?.</param>
		public AutoAdditionSettingsItem(Guid productId, AutoAdditionType autoAdditionType, decimal quantity,
		                                IEnumerable<Guid> initiatorProductsId, bool deleted)
		{
			// All fields are readonly and set only here; the parameterless constructor leaves the
			// product id empty, quantity zero, deleted false and the initiator list empty.
			this.productId = productId;
			this.autoAdditionType = autoAdditionType;
			this.quantity = quantity;
			// The ids are copied into this item's own list, so later changes to the source
			// sequence do not affect it.
			this.initiatorProductsId.Set(initiatorProductsId);
			this.deleted = deleted;
		}

		/// <summary>
		/// Получить ProductId.
		/// </summary>
		public Guid ProductId
		{
			get { return productId; }
		}

		/// <summary>
		/// Тип автододавления.
		/// </summary>
		public AutoAdditionType AutoAdditionType
		{
			get { return autoAdditionType; }
		}

		/// <summary>Количество заказов для автододавления.</summary>
		public decimal Quantity
		{
			get { return quantity; }
		}

		/// <summary>
		/// ТриггерныеПродуты - триггеры автододавления.
		/// </summary>
		public IList<Guid> InitiatorProductsId
		{
			// The returned list is the internal mutable one, so callers that change it change this
			// item.
			get { return initiatorProductsId; }
		}

		/// <summary>
		/// Запись помечена как удаленная.
		/// </summary>
		public bool Deleted
		{
			get { return deleted; }
		}
	}
}
