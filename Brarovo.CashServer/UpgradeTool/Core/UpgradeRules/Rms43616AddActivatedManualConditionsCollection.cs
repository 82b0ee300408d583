/*
 * Gives each order and document entity an empty appliedManualConditions element when it lacks one,
 * so the collection exists after upgrade; an existing element is kept as is and sourceType is
 * returned unchanged.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-43616
	public class Rms43616AddActivatedManualConditionsCollection : IEntityUpdateRule
	{
		public int Number {
			get { return 37; }
		}

		public string[] SourceTypes {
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
			// Re-running the rule adds no second element.
			if (xml.Element("appliedManualConditions") == null)
			{
				xml.Add(new XElement("appliedManualConditions"));
			}
			return sourceType;
		}
	}
}
