/*
 * Moves orders and documents to their new type names. First it removes the class-name attribute
 * from each listed collection field present at the top level. It then returns the renamed type
 * from the map instead of the incoming sourceType. Unlike the rules that return sourceType as
 * given, this rule changes the type name it hands back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net.Core;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS37680MakeOrdersImmutable : IEntityUpdateRule
    {
        public int Number { get { return 15; } }
        /// <summary>
        /// Built from the map keys, so adding a pair to OrderTypeRenamingMap also registers its
        /// source type. Each read creates a new array.
        /// </summary>
        public string[] SourceTypes { get { return OrderTypeRenamingMap.Keys.ToArray(); } }

        private static readonly Dictionary<string, string> OrderTypeRenamingMap = new Dictionary<string, string>
        {
            { "Brarovo.CashServer.Data.TableServiceOrder",    "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder" },
            { "Brarovo.CashServer.Data.FastFoodOrder",        "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder" },
            { "Brarovo.CashServer.Data.PetroleumOrder",       "Brarovo.CashServer.Data.Entities.CashServerEntities.Petroleum.PetroleumOrder" },
            { "Brarovo.CashServer.Data.DeliveryOrder",        "Brarovo.CashServer.Data.Entities.CashServerEntities.Deliveries.DeliveryOrder" },
            { "Brarovo.CashServer.Data.Document",             "Brarovo.CashServer.Data.Entities.CashServerEntities.Documents.Document" },
        };

        private static readonly string[] CollectionFieldNames = new []
        {
            "items",
            "bonusItems",
            "paymentItems",
            "guests",
            "removedOrderItems",
            "printerCounters",
            "prePaymentItems",
            "depositItems",
        };

        public string Apply(XElement xml, string sourceType)
        {
            // Skips collections missing from the entity, and collections for which
            // TryGetClassNameAttribute returns null.
            var collectionsClassNameAttributes = CollectionFieldNames
                .Select(fieldName => xml.Element(fieldName))
                .Where(collection => collection != null)
                .Select(collection => collection.TryGetClassNameAttribute())
                .Where(classNameAttribute => classNameAttribute != null);

            foreach (var classNameClassNameAttribute in collectionsClassNameAttributes)
                classNameClassNameAttribute.Remove();

            // Example: Brarovo.CashServer.Data.FastFoodOrder returns
            // Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.FastFoodOrder. A
            // sourceType that is not a key throws KeyNotFoundException.
            return OrderTypeRenamingMap[sourceType];
        }
    }
}
