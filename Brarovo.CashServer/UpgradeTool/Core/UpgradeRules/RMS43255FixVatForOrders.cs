/*
 * Marks every order entry that has a 'fixedNds' element by adding an 'ndsFixed' element with the
 * text true. GetOrderEntities lazily yields the entries to check: each item, then its choice
 * binding entries, common modifiers and rate schedule entries, then its primary and secondary
 * components with their modifiers. Apply filters that sequence and adds the flag only where it is
 * missing, so a second run adds nothing.
 */
namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Добавляет атрибут фиксированного НДС для блюда.
	/// </summary>
	/// <remarks>
	/// Подробнее ставится задача RMS-43255.
	/// Так же откатывает ручную установку НДС у блюд.
	/// </remarks>
	internal sealed class RMS43255FixVatForOrders : IEntityUpdateRule
	{
		private const string ConditionFieldName = "fixedNds";

		private const string NewFieldName = "ndsFixed";
		private const string ElementValue = "true";

		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.Orders.TableServiceOrder",
				"Brarovo.CashServer.Data.Orders.FastFoodOrder",
				"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 35;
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
			// Each entry is paired with both lookups before filtering. An entry with 'fixedNds'
			// and no 'ndsFixed' gets the flag; an entry with both, or with no 'fixedNds', is
			// skipped.
			GetOrderEntities(xml)
				.Select(orderEntry => new
									  {
										  vatPercentOld = orderEntry.Element(ConditionFieldName),
										  vatFixedOld = orderEntry.Element(NewFieldName),
										  xml = orderEntry
									  })
				.Where(item => item.vatPercentOld != null && item.vatFixedOld == null)
				.ForEach(item => item.xml.Add(new XElement(NewFieldName, ElementValue)));

			return sourceType;
		}

		private static IEnumerable<XElement> GetOrderEntities(XElement xml)
		{
			// The iterator runs only as Apply enumerates it. Each item is yielded first, followed
			// by its own nested entries, before the next item begins.
			foreach (var orderItem in xml.GetList("items"))
			{
				yield return orderItem;
				foreach (var itemXml in orderItem.GetList("choiceBindingEntries"))
				{
					yield return itemXml;
				}

				foreach (var itemXml in orderItem.GetList("commonModifiers"))
				{
					yield return itemXml;
				}

				foreach (var itemXml in orderItem.GetList("rateScheduleEntries"))
				{
					yield return itemXml;
				}

				// A component is yielded itself and is then followed by its modifiers, so the
				// component entry is checked like any other entry.
				var primaryComponent = orderItem.Element("primaryComponent");
				if (primaryComponent != null)
				{
					yield return primaryComponent;
					foreach (var item in primaryComponent.GetList("modifiers"))
					{
						yield return item;
					}
				}

				var secondaryComponent = orderItem.Element("secondaryComponent");
				if (secondaryComponent != null)
				{
					yield return secondaryComponent;
					foreach (var item in secondaryComponent.GetList("modifiers"))
					{
						yield return item;
					}
				}
			}
		}
	}
}
