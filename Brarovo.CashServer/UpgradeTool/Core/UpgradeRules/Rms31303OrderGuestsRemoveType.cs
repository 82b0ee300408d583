/*
 * Strips the cls attribute from each guests element that FindAllElements finds in an order. The
 * elements and their content stay in place, and the source type is returned unchanged.
 */
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS31303OrderGuestsRemoveType : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };

        public int Number { get { return 5; } }

        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        public string Apply(XElement xml, string sourceType)
        {
            // A guests element without cls contributes nothing, so an order with no such attribute
            // passes through unmodified.
            var guestClassNameForRemoval = xml
                .FindAllElements(element => element.Name == "guests", false)
                .SelectMany(element => element.Attributes("cls"));
            foreach (var classNameClassNameAttribute in guestClassNameForRemoval)
                classNameClassNameAttribute.Remove();
            return sourceType;
        }
    }
}
