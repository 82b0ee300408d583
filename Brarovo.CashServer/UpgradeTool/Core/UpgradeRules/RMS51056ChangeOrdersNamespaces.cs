/*
 * Moves TableServiceOrder and FastFoodOrder entities to the CommonOrder type by returning the new
 * type name, while leaving their XML content untouched.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

	internal sealed class RMS51056ChangeOrdersNamespaces : IEntityUpdateRule
	{
		private const string NewSourceTypeName = "Brarovo.CashServer.Data.Orders.CommonOrder";
		private static readonly string[] SourceTypeNames = { "Brarovo.CashServer.Data.Orders.TableServiceOrder", "Brarovo.CashServer.Data.Orders.FastFoodOrder" };

		public int Number => 49;

		public string[] SourceTypes => SourceTypeNames;

		public string Apply(XElement xml, string sourceType)
		{
			return NewSourceTypeName;
		}
	}
}
