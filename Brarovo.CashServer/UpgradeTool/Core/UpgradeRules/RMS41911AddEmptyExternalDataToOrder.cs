/*
 * Gives each order and document an empty 'externalData' element when it has none. An entity that
 * already has one is returned untouched, so applying the rule twice yields the same XML.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using UpgradeEngine;

	/// <summary>
	/// Добавляет в идентификаторы заказа во внешней системе в заказ и документ.
	/// </summary>
	internal sealed class RMS41911AddEmptyExternalDataToOrder : IEntityUpdateRule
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
				return 32;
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
			var externalDataXml = xml.Element("externalData");
			// Any existing element counts as already upgraded, even an empty one.
			if (externalDataXml != null)
			{
				return sourceType;
			}

			externalDataXml = new XElement("externalData");
			// The new element is appended as the last child of the entity.
			xml.Add(externalDataXml);

			return sourceType;
		}
	}
}
