namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using UpgradeEngine;

	/// <summary>
	/// Добавляет в заказ информацию о курсах валют.
	/// </summary>
	public class RMS40125AddFixedCurrencyRatesToOrder : IEntityUpdateRule
	{
		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
				"Brarovo.CashServer.Data.Documents.Document"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 33;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.SourceTypes"/>
		public string[] SourceTypes
		{
			get
			{
				return SourceTypeNames;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Apply"/>
		public string Apply(XElement xml, string sourceType)
		{
			// The empty element is added only once, so running the rule again makes no change.
			var existedElement = xml.Element("fixedCurrencyRates");
			if (existedElement != null)
			{
				// значит сущность уже обновлена или создана новая
				return sourceType;
			}

			var element = new XElement("fixedCurrencyRates");
			xml.Add(element);

			return sourceType;
		}
	}
}
