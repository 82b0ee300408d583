namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Xml.Linq;

	using UpgradeEngine;

	/// <summary>
	/// Добавляет объект скидочно-накопительной карты в заказ и документ.
	/// </summary>
	internal sealed class RMS39952AddBraratroCard51InfoToOrder : IEntityUpdateRule
	{
		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
				"Brarovo.CashServer.Data.Documents.Document"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.SourceTypes"/>
		public string[] SourceTypes
		{
			get
			{
				return SourceTypeNames;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 43;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Apply"/>
		public string Apply(XElement xml, string sourceType)
		{
			// Пропускаем уже обновленные сущности
			if (xml.Element("braratroCard51Info") != null)
			{
				return sourceType;
			}

			// The new holder is added even when neither old element exists. The check above then
			// treats the entity as already upgraded the next time the rule runs.
			var braratroCard51InfoXml = new XElement("braratroCard51Info");

			// Переносим данные о купоне скидочно-накопительной карты в объект braratroCard51Info
			var oldBraratroCardCouponXml = xml.Element("braratroCard5Coupon");
			if (oldBraratroCardCouponXml != null)
			{
				oldBraratroCardCouponXml.Remove();
				// The coupon is renamed after it is detached, so the old name 'braratroCard5Coupon'
				// never appears in the new holder.
				oldBraratroCardCouponXml.Name = "coupon";
				braratroCard51InfoXml.Add(oldBraratroCardCouponXml);
			}

			// Переносим данные о ручных акциях в объект braratroCard51Info
			var oldManuallyAppliedConditionsXml = xml.Element("appliedManualConditions");
			if (oldManuallyAppliedConditionsXml != null)
			{
				oldManuallyAppliedConditionsXml.Remove();
				braratroCard51InfoXml.Add(oldManuallyAppliedConditionsXml);
			}

			xml.Add(braratroCard51InfoXml);
			return sourceType;
		}
	}
}
