/*
 * Appends a "paymentSplitMode" element with value "WholeOrder" to order entities that lack one. An
 * existing element is kept whatever its value, so repeating the rule changes nothing.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.Common;
	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal class RMS52614AddPaymentSplitModeToOrder : IEntityUpdateRule
	{
		public int Number => 56;

		public string[] SourceTypes { get; } = { "Brarovo.CashServer.Data.Orders.CommonOrder", "Brarovo.CashServer.Data.Deliveries.DeliveryOrder" };

		public string Apply(XElement xml, string sourceType)
		{
			const string FieldName = "paymentSplitMode";
			const string FieldValue = "WholeOrder";

			var field = xml.Element(FieldName);
			if (field != null)
			{
				return sourceType;
			}

			field = new XElement(FieldName) { Value = FieldValue};
			xml.Add(field);

			return sourceType;
		}
	}
}
