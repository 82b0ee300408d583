/*
 * For each order item with a "tobaccoMark" element, renames the element to "commodityMark". Its
 * former text moves into a "markBarcode" child, and a "cls" attribute naming the CommodityMarkInfo
 * class is added; the source type is unchanged.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.Common;
	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	using static System.Xml.Linq.XElement;

	internal sealed class RMS52622TobaccoMarkRename : IEntityUpdateRule
	{
		private const string TobaccoMarkFieldOldName = "tobaccoMark";
		private const string TobaccoMarkFieldNewName = "commodityMark";

		private const string ClassAttributeValue = "Brarovo.CashServer.Services.Data.CommodityMarkInfo, Brarovo.CashServer.Services";

		public int Number => 55;

		public string Apply(System.Xml.Linq.XElement xml, string sourceType)
		{
			foreach (var entity in xml.GetEntities("items").Where(item => item.Element(TobaccoMarkFieldOldName) != null))
			{
				// The element is fetched by its old name before the rename, and the same object is
				// changed afterwards.
				var field = entity.Element(TobaccoMarkFieldOldName);
				var content = field.Value;
				entity.RenameElement(TobaccoMarkFieldOldName, TobaccoMarkFieldNewName);
				// ReplaceAll also drops attributes, so the cls attribute has to be set after it.
				field.ReplaceAll(new System.Xml.Linq.XElement("markBarcode", content));
				field.SetAttributeValue("cls", ClassAttributeValue);
			}

			return sourceType;
		}

		public string[] SourceTypes { get; } = { "Brarovo.CashServer.Data.Orders.CommonOrder", "Brarovo.CashServer.Data.Deliveries.DeliveryOrder" };
	}
}
