/*
 * Deletes each choice binding entry whose dish is MixGuid and each fixed simple modifier whose
 * product is that same GUID, wherever FindAllElements finds their parent collections in the order.
 * Each pass first collects its matches into a list and only then removes them. The source type is
 * returned unchanged.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS29598RemoveMix : IEntityUpdateRule
    {
        public int Number { get { return 4; } }

        private static readonly string[] SourceTypeNames = new string[]
        {
            "Brarovo.CashServer.Data.TableServiceOrder",
            "Brarovo.CashServer.Data.FastFoodOrder",
            "Brarovo.CashServer.Data.PetroleumOrder",
            "Brarovo.CashServer.Data.DeliveryOrder"
        };
        private static readonly Guid MixGuid = new Guid("F8D113FA-6828-454d-9005-5F662A6719E4");
        public string[] SourceTypes
        {
            get
            {
                return SourceTypeNames;
            }
        }

        /// <summary>
        /// Null, empty or unparseable text gives null, so malformed references never match.
        /// Guid.TryParse ignores hex case, so a lower-case spelling of MixGuid still matches.
        /// </summary>
        private static Guid? TryParseGuid(string str)
        {
            return string.IsNullOrEmpty(str) ? null : (Guid.TryParse(str, out var guid) ? guid : null);
        }

        public string Apply(XElement xml, string sourceType)
        {
            // Pairs each entry that GetList yields for every choiceBindingEntries element with its
            // dish child. Entries with no dish, or with a dish that is not MixGuid, are kept.
            var disheCandidatesToRemove = xml.FindAllElements(element => element.Name == "choiceBindingEntries", false)
                .SelectMany(element => element.GetList(), (element, choiceBindingEntry) => new { element, choiceBindingEntry })
                .Select(d => new { d, dish = d.choiceBindingEntry.Element("dish") })
                .Where(d =>
                {
                    if (d.dish != null)
                    {
                        var dishGuid = TryParseGuid(d.dish.Value);
                        var mixGuid = MixGuid;
                        return dishGuid != null && dishGuid.GetValueOrDefault() == mixGuid;
                    }
                    return false;
                })
                .Select(d => d.d.choiceBindingEntry)
                .ToList();
            // Removal happens only after ToList, so the tree is not changed while the lazy query
            // is still walking it.
            foreach (var dish in disheCandidatesToRemove)
                dish.Remove();

            // Applies the same filter as above to fixedSimpleModifiers entries and their product
            // child, and uses the same collect-then-remove order.
            var simpleModifierCandidatesToRemove = xml.FindAllElements(element => element.Name == "fixedSimpleModifiers", false)
                .SelectMany(element => element.GetList(), (element, fixedSimpleModifier) => new { element, fixedSimpleModifier })
                .Select(d => new { d, product = d.fixedSimpleModifier.Element("product") })
                .Where(d =>
                {
                    if (d.product != null)
                    {
                        var productGuid = TryParseGuid(d.product.Value);
                        var mixGuid = MixGuid;
                        return productGuid != null && productGuid.GetValueOrDefault() == mixGuid;
                    }
                    return false;
                })
                .Select(d => d.d.fixedSimpleModifier)
                .ToList();
            foreach (var simpleModifier in simpleModifierCandidatesToRemove)
                simpleModifier.Remove();
            return sourceType;
        }
    }
}
