/*
 * Gives each order and document entity an empty combos element when it has none, leaving an
 * existing one and its contents untouched, so applying the rule again changes nothing; sourceType
 * is returned as is.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-43874
	internal sealed class RMS43874AddComboCollection : IEntityUpdateRule
	{
		public int Number
		{
			get { return 39; }
		}

		public string[] SourceTypes
		{
			get { return SourceTypeNames; }
		}

		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
			"Brarovo.CashServer.Data.Documents.Document"
		};

		public string Apply(XElement xml, string sourceType)
		{
			if (xml.Element("combos") == null)
			{
				xml.Add(new XElement("combos"));
			}
			return sourceType;
		}
	}
}
