/*
 * Finds elements in orders and documents whose class name attribute holds the old
 * BaseOrderItemComment name and removes that attribute. The element is left with no explicit class
 * name and its content intact. Source types are given by their old names, and the type name is
 * returned unchanged.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// <see cref="ICashServerOrderItemComment"/>: Brarovo.CashServer.Data.Entities.CashServerEntities.BaseOrderItemComment -> Brarovo.CashServer.Data.BaseOrderItemComment
	/// </summary>
	internal sealed class RMS38390RenameOrderItemComment : IEntityUpdateRule {
		public int Number => 17;

		public string[] SourceTypes => SourceTypeNames;

		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Petroleum.PetroleumOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder",
			"Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document"
		};

		public string Apply(XElement xml, string sourceType) {
			// The pattern match skips elements without a class name attribute. So the lookup in
			// the loop body finds the same attribute and is never null there.
			foreach (var el in xml.FindAllElements(elem => elem.TryGetClassNameAttribute() is XAttribute attribute 
				&& attribute.Value == "Brarovo.CashServer.Data.Entities.CashServerEntities.BaseOrderItemComment", false)) {
				el.TryGetClassNameAttribute().Remove();
			}
			return sourceType;
		}
	}
}
