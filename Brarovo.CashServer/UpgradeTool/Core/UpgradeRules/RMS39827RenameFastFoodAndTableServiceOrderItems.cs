namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Переименовывает типы заказанных позиций на заказах ускоренного обслуживания и столах в 'Product'.
	/// </summary>
	/// <remarks>RMS-39827.</remarks>
	internal sealed class RMS39827RenameFastFoodAndTableServiceOrderItems : IEntityUpdateRule
	{
		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 22;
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
			var oldOrderItemTypeNames = new[]
										{
											"Brarovo.CashServer.Data.FastFoodOrderItem", "Brarovo.CashServer.Data.TableServiceOrderItem"
										};
			// Only items whose 'cls' is one of the two old item types are taken. Items of any
			// other type keep their type and their references.
			var xmlOrderItems =
				xml.GetEntities("items")
					.Where(orderItem => orderItem.Attribute("cls").IsOneOf(oldOrderItemTypeNames));

			var idsToUpdate = new HashSet<Guid>();
			// The 'cls' attribute is removed while the query is being enumerated. This works only
			// because the filter reads the attribute before the item is yielded.
			foreach (var xmlOrderItem in xmlOrderItems)
			{
				// Удаляем аттрибут типа для каждого найденного блюда.
				xmlOrderItem.Attribute("cls").Remove();

				// Сохраняем идентификатор блюда, чтобы найти ссылки на него.
				idsToUpdate.Add(xmlOrderItem.GetEntityId());
			}

			// Ищем оставшиеся ссылки на блюда и устанавливаем новый тип.
			var newReferencedOrderItemTypeAttributes =
				idsToUpdate.SelectMany(id => xml.FindAllElements(element => element.GetAttributeById() == id)) // Ссылка на блюдо похожа на ссылку на элемент.
					.Select(orderItemReference => orderItemReference.Attribute("cls"));
			newReferencedOrderItemTypeAttributes.ForEach(
				orderItemType => orderItemType.SetValue("Brarovo.CashServer.Data.ProductOrderItem"));

			return sourceType;
		}
	}
}
