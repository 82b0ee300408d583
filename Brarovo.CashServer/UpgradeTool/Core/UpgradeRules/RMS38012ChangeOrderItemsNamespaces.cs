/*
 * Moves order item classes to new namespaces inside serialized orders and documents by rewriting
 * the cls attribute of each matching nested element. The rule carries number 24 and lists its
 * source types by their new names, the names that rule 23 returns for the order types. Only class
 * attributes change; the entity's type name passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// Элементы заказа <see cref="ICashServerOrderItem"/> перенесены в другой namespace
	/// </summary>
	internal sealed class RMS38012ChangeOrderItemsNamespaces : IEntityUpdateRule {
		public string[] SourceTypes => SourceTypeNames;
		private static readonly string[] SourceTypeNames= {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
			"Brarovo.CashServer.Data.Documents.Document"
		};

		public int Number => 24;

		/// <summary>
		/// Old class name to new class name. No new name is also an old name, so the pairs give the
		/// same result in any enumeration order and no element is renamed twice.
		/// </summary>
		private static readonly Dictionary<string, string> OrderItemRenamingMap = new Dictionary<string, string> {
			{"Brarovo.CashServer.Data.ChoiceBindingEntry","Brarovo.CashServer.Data.Orders.ChoiceBindingEntry"},
			{"Brarovo.CashServer.Data.ProductOrderItem","Brarovo.CashServer.Data.Orders.ProductOrderItem"},
			{"Brarovo.CashServer.Data.RateScheduleEntry","Brarovo.CashServer.Data.Orders.RateScheduleEntry"},
			{"Brarovo.CashServer.Data.TimePayServiceOrderItem","Brarovo.CashServer.Data.Orders.TimePayServiceOrderItem"},
			{"Brarovo.CashServer.Data.DocumentItem","Brarovo.CashServer.Data.Documents.DocumentItem"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.FixedChildChoiceBinding","Brarovo.CashServer.Data.Orders.FixedChildChoiceBinding"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.FixedGroupChoiceBinding","Brarovo.CashServer.Data.Orders.FixedGroupChoiceBinding"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.FixedSimpleChoiceBinding","Brarovo.CashServer.Data.Orders.FixedSimpleChoiceBinding"},
			{"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.RemovedOrderItem","Brarovo.CashServer.Data.Orders.RemovedOrderItem"}
		};

		public string Apply(XElement xml, string sourceType) {
			foreach (var keyValuePair in OrderItemRenamingMap) {
				var oldName = keyValuePair.Key;
				var newName = keyValuePair.Value;
				// Each pair is a separate pass over the whole tree. A matching element only gets
				// its cls value replaced, so its content and position stay the same.
				foreach (var el in xml.FindAllElements(x => x.IsClass(oldName), false)) {
					el.Attribute("cls").SetValue(newName);
				}
			}
			return sourceType;
		}
	}
}
