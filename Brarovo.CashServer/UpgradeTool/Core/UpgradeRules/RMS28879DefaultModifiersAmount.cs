/*
 * Adds default amounts to fixed modifier bindings in the order XML and renames the binding
 * elements. Apply makes three passes: entries of every fixedSimpleModifiers list, child bindings
 * nested under entries of fixedGroupModifiers lists, and the choiceBinding inside each
 * choiceBindingEntries entry. Simple bindings get a defaultAmount copied from their minimumAmount.
 * Child bindings lose their minimum and maximum amounts and get the FixedChildChoiceBinding cls, a
 * defaultAmount of 0 and hideIfDefaultAmount false. List entries keep their current element name,
 * while bindings held inside entries get fixed new names.
 */
using System.Collections.Generic;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS28879DefaultModifiersAmount : IEntityUpdateRule
    {
        private static readonly string[] SourceTypeNames = new[]
                                                               {
                                                                   "Brarovo.CashServer.Data.TableServiceOrder",
                                                                   "Brarovo.CashServer.Data.FastFoodOrder",
                                                                   "Brarovo.CashServer.Data.PetroleumOrder",
                                                                   "Brarovo.CashServer.Data.DeliveryOrder"
                                                               };

        public int Number
        {
            get { return 3; }
        }

        public string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public string Apply(XElement xml, string sourceType)
        {
            // SelectMany flattens every list entry of every fixedSimpleModifiers element, wherever
            // that element sits in the tree.
            var simpleModifierElements = xml
                .FindAllElements(element => element.Name == "fixedSimpleModifiers")
                .SelectMany(element => element.GetList(), (element, fixedSimpleModifier) => fixedSimpleModifier);
            foreach (var fixedSimpleModifier in simpleModifierElements)
            {
                // Passing the element's own name leaves the name unchanged, so only defaultAmount
                // is added.
                ConvertFixedSimpleModifier(fixedSimpleModifier, fixedSimpleModifier.Name.ToString());
            }

            // The anonymous types only carry data along the chain. The result is each entry of
            // each childBindings list under each group modifier. For example, two group modifiers
            // with three children each give six elements.
            var childModifierElements = xml
                .FindAllElements(element => element.Name == "fixedGroupModifiers")
                .SelectMany(element => element.GetList(), (element, fixedGroupModifier) => new {element, fixedGroupModifier})
                .SelectMany(d => d.fixedGroupModifier.Elements("childBindings"), (d, childBindings) => new {d, childBindings})
                .SelectMany(d => d.childBindings.GetList(), (d, fixedChildModifier) => fixedChildModifier);
            foreach (var fixedChildModifier in childModifierElements)
            {
                ConvertFixedChildModifier(fixedChildModifier, fixedChildModifier.Name.ToString());
            }

            foreach (var choiceBindingEntry in xml
                .FindAllElements(element => element.Name == "choiceBindingEntries")
                .SelectMany(element => element.GetList(), (element, choiceBindingEntry) => choiceBindingEntry))
            {
                var fixedModifier = choiceBindingEntry.Element("choiceBinding");
                if (fixedModifier != null)
                {
                    // Without a parentGroupModifer child, the binding is treated as simple and
                    // renamed simpleChoiceBinding. Otherwise it is a child binding and is renamed
                    // childChoiceBinding.
                    if (choiceBindingEntry.Element("parentGroupModifer") == null)
                    {
                        ConvertFixedSimpleModifier(fixedModifier, "simpleChoiceBinding");
                    }
                    else
                    {
                        ConvertFixedChildModifier(fixedModifier, "childChoiceBinding");
                    }
                }
            }

            return sourceType;
        }

        private static void ConvertFixedSimpleModifier(XElement fixedSimpleModifier, string newName)
        {
            fixedSimpleModifier.Name = newName;
            var minimumAmountElem = fixedSimpleModifier.Element("minimumAmount");
            // The minimumAmount element must exist, and its text is copied as is. For example, a
            // minimumAmount of 1 gives a defaultAmount of 1.
            fixedSimpleModifier.Add(new XElement("defaultAmount", minimumAmountElem.Value));
        }

        private static void ConvertFixedChildModifier(XElement fixedChildModifier, string newName)
        {
            fixedChildModifier.Name = newName;
            fixedChildModifier.Attribute("cls").Value = "Brarovo.CashServer.Data.Entities.CashServerEntities.FixedChildChoiceBinding";
            // Child bindings no longer carry their own range. Each gets a defaultAmount of 0,
            // whatever its minimum was before.
            fixedChildModifier.Elements("minimumAmount").Remove();
            fixedChildModifier.Elements("maximumAmount").Remove();
            fixedChildModifier.Add(new XElement("defaultAmount", 0));
            fixedChildModifier.Add(new XElement("hideIfDefaultAmount", "false"));
        }
    }
}
