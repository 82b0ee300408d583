using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Множество сущностей, хранимых стандартными средствами в SQLite.
	/// </summary>
	internal sealed class RelationalStoredServerEntitiesSet
	{
		/// <param name="discountCards">Все дисконтные карты.</param>
		/// <param name="roles">Все роли.</param>
		/// <param name="users">Все пользователи.</param>
		/// <param name="productGroups">Все группы продуктов.</param>
		/// <param name="products">Все продукты.</param>
		internal RelationalStoredServerEntitiesSet(IReadOnlyList<DiscountCard> discountCards,
			IReadOnlyList<Role> roles,
			IReadOnlyList<User> users,
			IReadOnlyList<ProductGroup> productGroups,
			IReadOnlyList<Product> products)
		{
			// Every list is required; an empty list means no entities of that kind, null is
			// refused.
			if (discountCards == null)
			{
				throw new ArgumentNullException(nameof(discountCards));
			}
			if (roles == null)
			{
				throw new ArgumentNullException(nameof(roles));
			}
			if (users == null)
			{
				throw new ArgumentNullException(nameof(users));
			}
			if (productGroups == null)
			{
				throw new ArgumentNullException(nameof(productGroups));
			}
			if (products == null)
			{
				throw new ArgumentNullException(nameof(products));
			}

			DiscountCards = discountCards;
			Roles = roles;
			Users = users;
			ProductGroups = productGroups;
			Products = products;
		}

		/// <summary>
		/// Признак того, что множество не содержит сущностей.
		/// </summary>
		internal bool IsEmpty => DiscountCards.Count == 0 && Users.Count == 0 && Roles.Count == 0 && ProductGroups.Count == 0 && Products.Count == 0;

		/// <summary>
		/// Количество сущностей в множестве.
		/// </summary>
		internal int EntitiesCount => DiscountCards.Count + Users.Count + Roles.Count + ProductGroups.Count + Products.Count;

		/// <summary>
		/// Дисконтные карты.
		/// </summary>
		internal IReadOnlyList<DiscountCard> DiscountCards { get; }

		/// <summary>
		/// Роли.
		/// </summary>
		internal IReadOnlyList<Role> Roles { get; }

		/// <summary>
		/// Пользователи.
		/// </summary>
		internal IReadOnlyList<User> Users { get; }

		/// <summary>
		/// Группы продуктов.
		/// </summary>
		internal IReadOnlyList<ProductGroup> ProductGroups { get; }

		/// <summary>
		/// Продукты.
		/// </summary>
		internal IReadOnlyList<Product> Products { get; }
	}
}
