/*
 * Renames three fields of each order item in the items collection: canChangeAmountCookedDish,
 * timePayServiceTimeLimit and timePayServiceCost become canChangeCookedDishAmount, timeLimit and
 * cost. Only direct child elements of each item are looked at, and each rename is applied on its
 * own, so an item holding just one of the old fields gets just that one renamed. The entity's type
 * name is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// Переименование полей позиций заказа <see cref="ICashServerOrderItem"/>
	/// </summary>
	internal sealed class RMS38390RenameOrderItemsFields : IEntityUpdateRule {
        private const string OrderItemsCollectionPropertyName = "items";

        public int Number => 19;

        public string[] SourceTypes => SourceTypeNames;

		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Petroleum.PetroleumOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document"
		};

        public string Apply(XElement xml, string sourceType) {
            var orderItems = xml.GetEntities(OrderItemsCollectionPropertyName);
            foreach (var orderItem in orderItems) {
                // Every item gets all three renames, whatever its class, since RenameField ignores
                // fields that are absent.
                foreach (var fieldRename in OldNameToNewName) {
                    RenameField(orderItem, fieldRename.Item1, fieldRename.Item2);
                }
            }
            return sourceType;
        }

        /// <summary>
        /// Old to new element names, applied in list order. No new name equals an old one, so no
        /// field is renamed twice.
        /// </summary>
        private static readonly List<Tuple<string, string>> OldNameToNewName = new List<Tuple<string, string>> {
            Tuple.Create("canChangeAmountCookedDish", "canChangeCookedDishAmount"),
            Tuple.Create("timePayServiceTimeLimit", "timeLimit"),
            Tuple.Create("timePayServiceCost", "cost")
        };

        /// <summary>
        /// A missing field is left alone, so a second run finds nothing to rename. A renamed
        /// element keeps its value, attributes and position.
        /// </summary>
        private static void RenameField(XElement orderItem, string oldName, string newName) {
            var field = orderItem.Element(oldName);
            if (field != null) {
                field.Name = newName;
            }
        }
    }
}
