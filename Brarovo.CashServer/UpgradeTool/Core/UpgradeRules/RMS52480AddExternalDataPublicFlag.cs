/*
 * For order entities, turns each "externalData" dictionary value from plain text into a "data"
 * element with that text plus an "isPublic" flag set to false.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.Common;
	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal class RMS52480AddExternalDataPublicFlag : IEntityUpdateRule
	{
		public int Number => 54;

		public string[] SourceTypes { get; } = { "Brarovo.CashServer.Data.Orders.CommonOrder", "Brarovo.CashServer.Data.Deliveries.DeliveryOrder" };

		public string Apply(XElement xml, string sourceType)
		{
			foreach (var entry in xml.GetDictionary("externalData"))
			{
				var value = entry.Value;
				// The text is read before RemoveAll, which would clear it.
				var data = entry.Value.Value;
				value.RemoveAll();
				value.SetElementValue("data", data);
				value.SetElementValue("isPublic", false);
			}

			return sourceType;
		}
	}
}
