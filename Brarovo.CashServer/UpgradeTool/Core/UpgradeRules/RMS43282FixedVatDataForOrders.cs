/*
 * Adds a fixedVat element to each entry yielded by GetOrderEntities that carries an old fixedNds
 * child, for the three order types in SourceTypeNames. GetOrderEntities lazily walks every item
 * and yields the item itself, then its choiceBindingEntries, commonModifiers and
 * rateScheduleEntries. After those it yields primaryComponent and secondaryComponent, each
 * followed by its modifiers. Apply pairs each entry with its fixedNds and ndsFixed children and
 * fills the new element only when ndsFixed is present; the old children stay in place and
 * sourceType passes through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-43282
	internal sealed class RMS43282FixedVatDataForOrders : IEntityUpdateRule
	{
		public int Number {
			get { return 40; }
		}

		public string[] SourceTypes {
			get { return SourceTypeNames; }
		}

		private const string FixedVatOldFieldName = "fixedNds";
		private const string IsVatFixedOldFieldName = "ndsFixed";
		private const string FixedVatNewFieldName = "fixedVat";
		private const string VatPercentNewFieldName = "vatPercent";
		private const string IsTaxableNewFieldName = "isTaxable";

		/// <summary>
		/// Documents are not listed here, so only order entities get fixedVat.
		/// </summary>
		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public string Apply(XElement xml, string sourceType)
		{
			// Entries without fixedNds are skipped entirely, while an entry with fixedNds but no
			// ndsFixed still gets an empty fixedVat element.
			GetOrderEntities(xml)
				.Select(orderEntry => new
				{
					vatFixedOld = orderEntry.Element(FixedVatOldFieldName),
					vatPercentOld = orderEntry.Element(IsVatFixedOldFieldName),
					xml = orderEntry
				})
				.Where(item => item.vatFixedOld != null)
				.ForEach(item =>
				{
					var fixedVatSettingElement = new XElement(FixedVatNewFieldName);
					// The text of ndsFixed is never read; its presence alone gives isTaxable
					// "true".
					if (item.vatPercentOld != null)
					{
						// в старом формате в случае до 1.8 ndsFixed = "true" означало что не нужно скидывать из суммы заказа ndsPercent группам в формате
						// для элементов заказа 1.8-2.9
						fixedVatSettingElement.Add(new XElement(IsTaxableNewFieldName, true.ToString().ToLower()));

						decimal parsedVatPercent;
						// An unparsable or zero fixedNds value gives no vatPercent element, so "0"
						// and "abc" both leave only isTaxable. TryParse uses the invariant culture,
						// matching the stored format.
						if (decimal.TryParse(item.vatFixedOld.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out parsedVatPercent) && parsedVatPercent != 0)
						{
							// For example, fixedNds "10.5" yields vatPercent 10.5, which XElement
							// writes in invariant form.
							fixedVatSettingElement.Add(new XElement(VatPercentNewFieldName, parsedVatPercent));
						}
					}
					// fixedVat goes after the entry's existing children.
					item.xml.Add(fixedVatSettingElement);
				});
			return sourceType;
		}

		/// <summary>
		/// Возвращает сущности, у которых надо заменить ndsFixed и NdsPercent.
		/// </summary>
		/// <param name="xml">
		/// Исходная xml-модель.
		/// </param>
		private static IEnumerable<XElement> GetOrderEntities(XElement xml)
		{
			// Each item is yielded before its nested entries, and both components are optional.
			foreach (var orderItem in xml.GetList("items"))
			{
				yield return orderItem;
				
				foreach (var choiceBindingEntryItem in orderItem.GetList("choiceBindingEntries"))
				{
					yield return choiceBindingEntryItem;
				}

				foreach (var commonModifiersEntryItem in orderItem.GetList("commonModifiers"))
				{
					yield return commonModifiersEntryItem;
				}

				foreach (var rateScheduleEntryItem in orderItem.GetList("rateScheduleEntries"))
				{
					yield return rateScheduleEntryItem;
				}

				var primaryComponent = orderItem.Element("primaryComponent");
				if (primaryComponent != null)
				{
					yield return primaryComponent;
					foreach (var modifierItem in primaryComponent.GetList("modifiers"))
					{
						yield return modifierItem;
					}
				}
				var secondaryComponent = orderItem.Element("secondaryComponent");
				if (secondaryComponent != null)
				{
					yield return secondaryComponent;
					foreach (var modifierItem in secondaryComponent.GetList("modifiers"))
					{
						yield return modifierItem;
					}
				}
			}
		}
	}
}
