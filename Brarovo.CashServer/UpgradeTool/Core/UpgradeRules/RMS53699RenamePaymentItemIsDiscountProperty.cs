/*
 * Renames isDiscount to isProcessedAsDiscount inside every entry of the payments list of
 * CommonOrder and DeliveryOrder entities. Nothing else in the order is changed.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal sealed class RMS53699RenamePaymentItemIsDiscountProperty : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public int Number
		{
			get
			{
				return 60;
			}
		}

		public string[] SourceTypes
		{
			get
			{
				return RMS53699RenamePaymentItemIsDiscountProperty.SourceTypeNames;
			}
		}

		public string Apply(XElement xml, string sourceType)
		{
			// The rename is applied per payment entry, so nested elements of the same name deeper
			// down are not touched here.
			foreach (XElement element in xml.GetList("payments"))
			{
				element.RenameElement("isDiscount", "isProcessedAsDiscount");
			}
			return sourceType;
		}

		private static readonly string[] SourceTypeNames = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};
	}
}
