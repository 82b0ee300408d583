/*
 * Rewrites the cls attribute of nested KitchenItemProcessingData elements in kitchen move data,
 * moving them from the old Entities.CashServerEntities.Kitchen namespace to
 * Brarovo.CashServer.Data.Kitchen. The source type is listed by the name rule 23 gives it and is
 * returned unchanged.
 */
using System;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// <see cref="KitchenItemsMoveData"/>: Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemProcessingData -> Brarovo.CashServer.Data.Kitchen.KitchenItemProcessingData
	/// </summary>
	internal sealed class RMS38012RenameKitchenItemProcessingData : IEntityUpdateRule {
		public string[] SourceTypes => new[] {
			"Brarovo.CashServer.Data.Kitchen.KitchenItemsMoveData"
		};

		public int Number => 26;

		public string Apply(XElement xml, string sourceType) {
			foreach (var el in xml.FindAllElements(x => x.IsClass("Brarovo.CashServer.Data.Entities.CashServerEntities.Kitchen.KitchenItemProcessingData"), false)) {
				el.Attribute("cls").SetValue("Brarovo.CashServer.Data.Kitchen.KitchenItemProcessingData");
			}
			return sourceType;
		}
	}
}
