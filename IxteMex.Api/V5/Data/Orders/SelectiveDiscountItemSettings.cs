extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// Содержит продукты и модификаторы документа скидки, расходов или распределения.
	/// </summary>
	[Serializable]
	public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
	{
		/// <summary>
		/// Both lists are copies taken in the constructor, so later changes to the source sequences
		/// never show through these properties.
		/// </summary>
		private readonly ReadOnlyCollection<IOrderProductItem> products;
		private readonly ReadOnlyCollection<IOrderModifierItem> modifiers;

		/// <summary>
		/// Создает экземпляр класса <see cref="SelectiveDiscountItemSettings"/>.
		/// </summary>
		/// <param name="products">Продукты.</param>
		/// <param name="modifiers">Модификаторы.</param>
		/// <exception cref="ArgumentNullException">products</exception>
		/// <exception cref="ArgumentNullException">modifiers</exception>
		public SelectiveDiscountItemSettings(IEnumerable<IOrderProductItem> products, IEnumerable<IOrderModifierItem> modifiers)
		{
			// Null is rejected rather than read as empty; an empty sequence is accepted and gives
			// an empty collection.
			if (products == null)
			{
				throw new ArgumentNullException("products");
			}
			if (modifiers == null)
			{
				throw new ArgumentNullException("modifiers");
			}

			// ToList enumerates the source once, here, so a lazy query is evaluated at
			// construction and not each time Products is read.
			this.products = products.ToList().AsReadOnly();
			this.modifiers = modifiers.ToList().AsReadOnly();
		}

		/// <summary>
		/// Коллекция скидаемых/применяемых продуктов.
		/// </summary>
		public ReadOnlyCollection<IOrderProductItem> Products
		{
			// The same read-only wrapper is returned every time; callers cannot add or remove
			// items through it.
			get { return products; }
		}

		/// <summary>
		/// Коллекция скидаемых/применяемых модификаторов.
		/// </summary>
		public ReadOnlyCollection<IOrderModifierItem> Modifiers
		{
			get { return modifiers; }
		}
	}
}
