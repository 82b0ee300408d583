/*
 * Marks each order item with a rateSchedule element as a TimePayServiceOrderItem by setting its
 * class name attribute, in table service orders given by their old type name. The class name
 * written here is the one that rule 24 maps into the Orders namespace.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.Framework.Common;
using EnumerableExtensions = Brarovo.Framework.Common.EnumerableExtensions;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
    /// <summary>
    /// Связанный со <see cref="RateScheduleForCookedDish"/> экземпляр <see cref="ProductOrderItem"/> заменён на <see cref="TimePayServiceOrderItem"/>.
    /// Это связано с изменением в иерархии <see cref="ICashServerOrderItem"/>.
    /// </summary>
    internal sealed class RMS38390ExtractTimePayServiceOrderItem : IEntityUpdateRule {
		public int Number => 18;
        public string[] SourceTypes => SourceTypeNames;

        private static readonly string[] SourceTypeNames = {"Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder"};

        public string Apply(XElement xml, string sourceType) {
            var orderedItems = xml.GetEntities("items");
            foreach (var item in orderedItems.Where(it => it.Element("rateSchedule") != null)) {
                var classNameAttribute = item.TryGetClassNameAttribute();
                // With no class attribute, all attributes are removed and added back with cls in
                // front, because Add would place a new attribute last. The other attributes keep
                // their order and values.
                if (classNameAttribute == null) {
                    var attributes = item.Attributes().ToList();
					attributes.Insert(0, new XAttribute("cls", "Brarovo.CashServer.Data.TimePayServiceOrderItem"));
                    item.RemoveAttributes();
                    item.Add(attributes.ToArray());
                }
                else {
					// An existing class name attribute is overwritten in place, replacing whatever
					// class it held, for example ProductOrderItem.
					classNameAttribute.Value = "Brarovo.CashServer.Data.TimePayServiceOrderItem";
                }
            }
			return sourceType;
        }
    }
}
