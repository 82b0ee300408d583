/*
 * Rewrites the cls attribute of nested KitchenItemsDelayedStateToSet elements in delayed delivery
 * data, moving them from the old Entities.CashServerEntities.Kitchen namespace to
 * Brarovo.CashServer.Data.Kitchen. Element content and other classes stay as they are, and the
 * source type, already renamed by rule 23, is returned unchanged.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// <see cref="KitchenItemsDelayedDeliveryData"/>: Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemsDelayedStateToSet -> Brarovo.CashServer.Data.Kitchen.KitchenItemsDelayedStateToSet
	/// </summary>
	internal sealed class RMS38012RenameKitchenItemsDelayedStateToSet : IEntityUpdateRule {
		public string[] SourceTypes => new[] {
			"Brarovo.CashServer.Data.Kitchen.KitchenItemsDelayedDeliveryData"
		};

		public int Number => 27;

		public string Apply(XElement xml, string sourceType) {
			foreach (var el in xml.FindAllElements(x => x.IsClass("Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemsDelayedStateToSet"), false)) {
				el.Attribute("cls").SetValue("Brarovo.CashServer.Data.Kitchen.KitchenItemsDelayedStateToSet");
			}
			return sourceType;
		}
	}
}
