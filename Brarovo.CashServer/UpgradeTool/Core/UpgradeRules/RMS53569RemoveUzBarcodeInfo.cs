/*
 * Flattens barcode wrappers in each order item of CommonOrder and DeliveryOrder entities. A
 * barcodeInfo child is replaced by a plain barcode element that holds its inner barcode text.
 * Every barcodes entry under fixedContainers that wraps a barcode child is collapsed to that text.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal sealed class RMS53569RemoveUzBarcodeInfo : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string Apply(XElement xml, string sourceType)
		{
			foreach (XElement orderItem in xml.GetEntities("items", null))
			{
				XElement barcodeInfo = orderItem.Element("barcodeInfo");
				if (barcodeInfo != null)
				{
					// A barcodeInfo element is expected to contain a barcode child.
					string value = barcodeInfo.Element("barcode").Value;
					barcodeInfo.Remove();
					// The new barcode element is appended at the end of the item, not at the
					// position barcodeInfo held.
					orderItem.Add(new XElement("barcode", value));
				}
				foreach (XElement bindingContainer in orderItem.GetList("fixedContainers"))
				{
					foreach (XElement barcodeElement in bindingContainer.GetList("barcodes"))
					{
						XElement barcode = barcodeElement.Element("barcode");
						if (barcode != null)
						{
							// RemoveAll drops children and attributes first, so setting Value
							// leaves only text. For example, an entry holding a barcode child with
							// text 123 becomes the plain text 123. Entries that are already flat
							// have no barcode child and are skipped.
							barcodeElement.RemoveAll();
							barcodeElement.Value = barcode.Value;
						}
					}
				}
			}
			return sourceType;
		}

		public string[] SourceTypes { get; } = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number
		{
			get
			{
				return 58;
			}
		}

		private const string OrderItemNameField = "items";

		private const string BarcodeInfoNameField = "barcodeInfo";

		private const string FixedContainersNameField = "fixedContainers";

		private const string BarcodesNameField = "barcodes";

		private const string BarcodeNameField = "barcode";
	}
}
