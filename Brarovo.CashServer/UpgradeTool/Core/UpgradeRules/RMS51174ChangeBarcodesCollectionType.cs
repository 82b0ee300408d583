/*
 * For CommonOrder and DeliveryOrder entities, wraps the text of each element in every fixed
 * container's "barcodes" list, across all items, in a "barcode" child element; the source type
 * stays the same.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.Common;
	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal sealed class RMS51174ChangeBarcodesCollectionType : IEntityUpdateRule
	{
		private static readonly string[] SourceTypeNames = { "Brarovo.CashServer.Data.Orders.CommonOrder", "Brarovo.CashServer.Data.Deliveries.DeliveryOrder" };

		public string[] SourceTypes => SourceTypeNames;

		public int Number => 51;

		public string Apply(XElement xml, string sourceType)
		{
			foreach (var item in xml.GetEntities("items"))
			{
				foreach (var container in item.GetList("fixedContainers"))
				{
					foreach (var barcode in container.GetList("barcodes"))
					{
						// ReplaceAll clears the element's content and attributes first, so
						// <x>123</x> becomes <x><barcode>123</barcode></x>.
						barcode.ReplaceAll(new XElement("barcode", barcode.Value));
					}
				}
			}

			return sourceType;
		}
	}
}
