/*
 * Splits server entities by runtime type. Discount cards, users, roles, product groups and
 * products go into typed lists for the relational set, and every other entity is serialized into
 * an XML EntityItem.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Множество серверных сущностей.
	/// </summary>
	internal sealed class ServerEntitiesSet
	{
		/// <summary>
		/// Сущности, хранимые в XML.
		/// </summary>
		internal List<EntityItem> XmlEntities { get; } = new List<EntityItem>();

		internal ServerEntitiesSet([NotNull] IEnumerable<ServerEntity> entities)
		{
			if (entities == null)
			{
				throw new ArgumentNullException(nameof(entities));
			}

			var discountCards = new List<DiscountCard>();
			var users = new List<User>();
			var roles = new List<Role>();
			var productGroups = new List<ProductGroup>();
			var products = new List<Product>();
			foreach (var entity in entities)
			{
				// Type patterns are tested from top to bottom, so each entity lands in the first
				// list it matches, and only unmatched ones reach default.
				switch (entity)
				{
					case DiscountCard discountCard:
						discountCards.Add(discountCard);
						break;
					case User user:
						users.Add(user);
						break;
					case Role role:
						roles.Add(role);
						break;
					case ProductGroup productGroup:
						productGroups.Add(productGroup);
						break;
					case Product product:
						products.Add(product);
						break;
					default:
						// XML is written without a declaration or indentation. The class name
						// stored here is what loading later passes to
						// EntitiesRegistryBase.GetType.
						XmlEntities.Add(new EntityItem(entity.Id, EntitiesRegistryBase.GetClassName(entity.GetType()),
							Serializer.GetXmlText(entity, SerializationFormatSettings.WithoutXmlDeclarationAndIndentation)));
						break;
				}
			}
			// The lists are always created above, so the relational set's null checks never fire
			// from here.
			RelationalStoredEntities = new RelationalStoredServerEntitiesSet(discountCards, roles, users, productGroups, products);
		}

		/// <summary>
		/// Признак того, что множество не содержит сущностей.
		/// </summary>
		internal bool IsEmpty => XmlEntities.Count == 0 && RelationalStoredEntities.IsEmpty;

		/// <summary>
		/// Сущности, хранимые стандартными средствами в SQLite.
		/// </summary>
		internal RelationalStoredServerEntitiesSet RelationalStoredEntities { get; }
	}
}
