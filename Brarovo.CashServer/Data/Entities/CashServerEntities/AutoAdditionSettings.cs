using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Interfaces;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	/// <summary>
	/// Настройки автододавления.
	/// </summary>
	[ServerRootEntity]
	public sealed class AutoAdditionSettings : ServerEntity, IRmsAssignable<Brarovo.Data.AutoAdditionSettings>, Brarovo.CashServer.Services.Data.IAutoAdditionSettings
	{
		/// <summary>
		/// Настройки автододавления.
		/// </summary>
		private readonly List<IAutoAdditionSettingsItem> items = new List<IAutoAdditionSettingsItem>();

		/// <summary>
		/// Создает экземпляр.
		/// </summary>
		public AutoAdditionSettings() { }

		/// <summary>
		/// Динамический конвертер.
		/// </summary>
		/// <param name="source">RMS-сущность, из которой происходит конвертирование.</param>
		/// <param name="cache">Контекст.</param>
		public void ConvertFrom(Brarovo.Data.AutoAdditionSettings source, IDeserializationContext cache)
		{
			// Set replaces the current list contents with the converted source items, so a
			// repeated conversion does not append duplicates.
			ReadPersistedEntityFields(source);
			items.Set(source.Items.Select(GetCSAutoAdditionSettingsItem));
		}

		/// <summary>
		/// Получить CS аналог <see cref="Brarovo.Data.AutoAdditionSettingsItem"/>.
		/// </summary>
		/// <param name="item">Источник.</param>
		private static IAutoAdditionSettingsItem GetCSAutoAdditionSettingsItem(Brarovo.Data.AutoAdditionSettingsItem item)
		{
			// Only identifiers are taken from the product and the initiator products, so the item
			// holds no references to RMS objects.
			return new AutoAdditionSettingsItem(item.Product.Id, item.AutoAdditionType, item.Quantity,
				item.InitiatorProducts.Select(p => p.Id).ToList(), item.Deleted);
		}

		/// <summary>
		/// Список идентификаторов продуктов, по которым настроено автодобавление.
		/// </summary>
		public IEnumerable<Guid> AutoAdditionProductIds
		{
			// Items marked deleted are left out here, although GetItems still returns them.
			get { return items.Where(aas => !aas.Deleted).Select(aas => aas.ProductId); }
		}

		/// <summary>
		/// Получить записи.
		/// </summary>
		public IEnumerable<IAutoAdditionSettingsItem> GetItems()
		{
			// This returns the internal list itself, typed as a sequence, so deleted items are
			// included.
			return items;
		}
	}
}
