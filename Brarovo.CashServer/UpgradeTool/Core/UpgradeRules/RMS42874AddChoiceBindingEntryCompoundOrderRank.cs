namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Добавляет поля данных о положении модификатора в заказе.
	/// </summary>
	/// <remarks>
	/// Подробнее в задаче RMS-42874.
	/// </remarks>
	internal sealed class RMS42874AddChoiceBindingEntryCompoundOrderRank : IEntityUpdateRule
	{
		private const string RankName = "rank";

		private const string SimpleChoiceBindingName = "simpleChoiceBinding";
		private const string ChildChoiceBindingName = "childChoiceBinding";
		private const string ParentGroupModiferName = "parentGroupModifer";
		private const string ProductGroupName = "productGroup";

		private const string FirstName = "first";
		private const string SecondName = "second";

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
				return 36;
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
			foreach (var orderItem in xml.GetEntities("items"))
			{
				AddCompoundOrderRank(orderItem, "choiceBindingEntries", orderItem, "fixedGroupModifiers", xml);
				AddCompoundOrderRank(orderItem, "commonModifiers", orderItem, "fixedCommonGroupModifiers", xml);

				var primaryComponent = orderItem.Element("primaryComponent");
				if (primaryComponent != null)
				{
					// Both combo components look their groups up in the item's own
					// 'fixedSplittableGroupModifiers'.
					AddCompoundOrderRank(primaryComponent, "modifiers", orderItem, "fixedSplittableGroupModifiers", xml);
					/* RMS-42874 при вычислении задачи решено так же наполнить данные
					 * по положению модификаторов, для комбо-наборов, что позволит на перспективу
					 * получать их и для этого типа ордер айтемов (пока невозможно, т.к.,
					 * выбор идёт лишь в рамках двух групп, а в этой RequestSchema
					 * json модиф.-в только для одной группы */
					var secondaryComponent = orderItem.Element("secondaryComponent");
					if (secondaryComponent != null)
					{
						AddCompoundOrderRank(secondaryComponent, "modifiers", orderItem, "fixedSplittableGroupModifiers", xml);
					}
				}
			}

			return sourceType;
		}

		private static void AddCompoundOrderRank(
			XElement modifiersParent,
			string modifiersName,
			XElement fixedGroupModifiersParent,
			string fixedGroupModifiersName,
			XElement rootXml)
		{
			/* Данные добавляются только для модификаторов, позиционирующихся 
			 * как модификаторы (не оборудование!) рецепта,
			 * если какие-либо из последующих данных отсутствуют - добавляем тег */
			foreach (var modifier in modifiersParent.GetEntities(modifiersName, rootXml))
			{
				// A modifier that already has a rank is skipped, so running the rule again makes
				// no change.
				if (modifier.Element(RankName) == null)
				{
					XElement rankXml;
					/* У блюд, для которых прописан simpleChoiceBinding, имеется положение простого модификатора
					 * в группе, значение для second устанавливается в ноль для более лёгкого их отделения в дальнейшем */
					var choiceBindingXml = modifier.Element(SimpleChoiceBindingName);
					if (choiceBindingXml != null)
					{
						var choiceBindingRankXml = choiceBindingXml.Element(RankName);

						// A simple choice gets first = its own rank, or 0 if that is missing, and
						// second = 0. For example, rank 3 gives first 3 and second 0.
						rankXml = new XElement(
							RankName,
							new XElement(FirstName, GetValueOrDefault(choiceBindingRankXml, "0")), /* в случае отсутствия тега - тоже устанавливаем 0 */
							new XElement(SecondName, 0));

						modifier.Add(rankXml);
					}
					else
					{
						/* Для остальных (во всех (?) случаях modifiersName == "modifiers"), кроме rank из childChoiceBinding,
						 * необходимо добавить данные о положении группы-модификатора, bug-ов
						 * с тем, что отсутствует положение rank-а, в текущих данных не выявлено,
						 * но всё же оставлена возможность добавить в случае его отсутствия - ноль
						 * */
						var childChoiceBindingXml = modifier.Element(ChildChoiceBindingName).Element(RankName);
						var parentGroupModifierXml = modifier.Element(ParentGroupModiferName);

						// Exactly one fixed group with a 'productGroup' equal to the parent group
						// must exist, otherwise Single throws. Its rank becomes first and the
						// child rank becomes second, e.g. group 2 and child 5 give first 2 and
						// second 5.
						var parentGroupModifierRankXml = fixedGroupModifiersParent.GetList(fixedGroupModifiersName)
							.Single(item => item.Element(ProductGroupName)
								.Value.Equals(parentGroupModifierXml.Value))
							.Element(RankName);

						rankXml = new XElement(
							RankName,
							new XElement(FirstName, GetValueOrDefault(parentGroupModifierRankXml, "0")), /* в случае отсутствия тега - тоже устанавливаем 0 */
							new XElement(SecondName, GetValueOrDefault(childChoiceBindingXml, "0")));

						modifier.Add(rankXml);
					}
				}
			}
		}

		private static string GetValueOrDefault(XElement element, string defaultValue)
		{
			return element == null ? defaultValue : element.Value;
		}
	}
}
