/*
 * Renames the top-level order, document and kitchen entity types by mapping the incoming source
 * type name to its new namespace, leaving the XML untouched. The map's keys double as SourceTypes,
 * so each type this rule is declared for has an entry. Rules numbered above 23 in this document
 * list the new names, the ones Apply returns here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// Заказы <see cref="ICashServerOrder"/> перенесены в другой namespace
	/// </summary>
	internal sealed class RMS38012ChangeOrdersNamespaces : IEntityUpdateRule {
		public string[] SourceTypes => OrderTypeRenamingMap.Keys.ToArray();

		public int Number => 23;

		private static readonly Dictionary<string, string> OrderTypeRenamingMap = new Dictionary<string, string> {
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder","Brarovo.CashServer.Data.Orders.TableServiceOrder"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder","Brarovo.CashServer.Data.Orders.FastFoodOrder"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder" ,"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document","Brarovo.CashServer.Data.Documents.Document"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemsMoveData","Brarovo.CashServer.Data.Kitchen.KitchenItemsMoveData"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemsDelayedDeliveryData","Brarovo.CashServer.Data.Kitchen.KitchenItemsDelayedDeliveryData"}
		};

		public string Apply(XElement xml, string sourceType) {
			// A name from the Entities.CashServerEntities.Orders namespace, such as FastFoodOrder,
			// comes back as Brarovo.CashServer.Data.Orders.FastFoodOrder. The indexer throws
			// KeyNotFoundException for a name outside the map.
			return OrderTypeRenamingMap[sourceType];
		}
	}
}
