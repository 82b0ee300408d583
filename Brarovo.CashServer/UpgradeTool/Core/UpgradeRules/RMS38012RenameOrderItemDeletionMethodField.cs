/*
 * Renames the delMethod child element to deletionMethod on each order item and on each choice
 * binding entry of those items, in orders listed by their new type names.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.Framework.Common;
using EnumerableEx = System.Linq.EnumerableEx;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// Переименование поля <see cref="BaseCollectedOrderCookingPosition.DeletionMethod"/>
	/// </summary>
	internal sealed class RMS38012RenameOrderItemDeletionMethodField : IEntityUpdateRule {
		private const string OldDeletionMethodName = "delMethod";
		private const string NewDeletionMethodName = "deletionMethod";

		public int Number => 30;

		public string[] SourceTypes => new[] {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public string Apply(XElement xml, string sourceType) {
			// Entries without a delMethod element are filtered out rather than failing, so a
			// second run changes nothing. Renaming keeps the element's value and position.
			xml.GetList("items")
				.SelectMany(orderItem => orderItem.GetList("choiceBindingEntries").ContinueWith(orderItem))
				.Select(orderEntry => orderEntry.Element(OldDeletionMethodName))
				.Where(delMethod => delMethod != null)
				.ForEach(delMethod => delMethod.Name = NewDeletionMethodName);
			return sourceType;
		}
	}
}
