/*
 * Replaces groupOrderId and sourceOrderId with groupOrderInfo and sourceOrderInfo elements that
 * hold the old id as orderId and -1 as orderNum, and removes isCopyOfStorned. Each of the three
 * steps is checked on its own, so any mix of these elements may be present.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal class RMS54629ConvertGroupOrderIdAndSourceOrderId : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string[] SourceTypes { get; } = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number
		{
			get
			{
				return 65;
			}
		}

		public string Apply(XElement xml, string sourceType)
		{
			XElement groupOrderId = xml.Element("groupOrderId");
			if (groupOrderId != null)
			{
				string value = groupOrderId.Value;
				// Adding the new element after the old one and then removing the old one keeps the
				// new element at the old position.
				groupOrderId.AddAfterSelf(new XElement("groupOrderInfo", new object[]
				{
					new XElement("orderId", value),
					new XElement("orderNum", -1)
				}));
				groupOrderId.Remove();
			}
			XElement sourceOrderId = xml.Element("sourceOrderId");
			if (sourceOrderId != null)
			{
				string value2 = sourceOrderId.Value;
				sourceOrderId.AddAfterSelf(new XElement("sourceOrderInfo", new object[]
				{
					new XElement("orderId", value2),
					new XElement("orderNum", -1)
				}));
				sourceOrderId.Remove();
			}
			XElement isCopyOfStorned = xml.Element("isCopyOfStorned");
			if (isCopyOfStorned != null)
			{
				isCopyOfStorned.Remove();
			}
			return sourceType;
		}
	}
}
