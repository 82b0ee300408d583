/*
 * Rewrites serialized modifier bindings anywhere in the order XML into fixed forms. Elements whose
 * cls is ChoiceBinding become FixedSimpleChoiceBinding, and those whose cls is GroupChoiceBinding
 * become FixedGroupChoiceBinding. Apply collects each set with FindAllElements and CheckClassName,
 * then passes every match to a converter. The converter changes the cls value and renames, adds or
 * removes child elements. The rule identifies itself by a plain Number rather than by commit
 * infos.
 */
using System.Collections.Generic;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS23823IndependentModifierAmount : IEntityUpdateRule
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
            // RMS28879DefaultModifiersAmount returns 3 and reads minimumAmount and maximumAmount
            // elements. ConvertFixedGroupModifier produces those names by renaming.
            get { return 2; }
        }

        public string[] SourceTypes
        {
            get { return SourceTypeNames; }
        }

        public string Apply(XElement xml, string sourceType)
        {
            // Matching compares the exact cls string, so GroupChoiceBinding elements are never
            // caught by this first search.
            var simpleModifierElements = xml.FindAllElements(element => CheckClassName(element, "Brarovo.CashServer.Data.ChoiceBinding"));
            foreach (var simpleModifier in simpleModifierElements)
            {
                ConvertFixedSimpleModifier(simpleModifier);
            }

            var groupModifierElements = xml.FindAllElements(element => CheckClassName(element, "Brarovo.CashServer.Data.GroupChoiceBinding"));
            foreach (var groupModifier in groupModifierElements)
            {
                ConvertFixedGroupModifier(groupModifier);
            }

            return sourceType;
        }

        private static bool CheckClassName(XElement element, string className)
        {
            var classNameAttrib = element.Attribute("cls");
            // Elements without a cls attribute, such as plain value children, count as
            // non-matching instead of failing.
            if (classNameAttrib == null) return false;
            return classNameAttrib.Value == className;
        }

        private static void ConvertFixedSimpleModifier(XElement fixedSimpleModifier)
        {
            // Only the cls value changes for the type. The modifier child is renamed to product,
            // and amountIndependentOfParentAmount is added with the value false.
            fixedSimpleModifier.Attribute("cls").Value = "Brarovo.CashServer.Data.Entities.CashServerEntities.FixedSimpleChoiceBinding";
            fixedSimpleModifier.RenameElement("modifier", "product");
            fixedSimpleModifier.Add(new XElement("amountIndependentOfParentAmount", "false"));
        }

        private static void ConvertFixedGroupModifier(XElement fixedGroupModifier)
        {
            fixedGroupModifier.Attribute("cls").Value = "Brarovo.CashServer.Data.Entities.CashServerEntities.FixedGroupChoiceBinding";
            // minAmount and maxAmount are renamed to minimumAmount and maximumAmount. Every isCopy
            // child is dropped.
            fixedGroupModifier.RenameElement("minAmount", "minimumAmount");
            fixedGroupModifier.RenameElement("maxAmount", "maximumAmount");
            fixedGroupModifier.Elements("isCopy").Remove();
        }
    }
}
