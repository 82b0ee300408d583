/*
 * For DeviceSettings and CashRegisterSettings entities, renames code to description and makes sure
 * an empty factoryCode element exists. Both steps are guarded, so a second run leaves an entity
 * that is already converted unchanged.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    internal sealed class RMS54847RenameExternalDeviceSettingsCode : IEntityUpdateRule
    {
        private const string CodeField = "code";
        private const string DescriptionField = "description";
        private const string FactoryCodeField = "factoryCode";

        public int Number => 67;

        public string Apply(XElement xml, string sourceType)
        {
            // The rename only runs when code is present.
            if (xml.Element(CodeField) != null)
            {
                xml.RenameElement(CodeField, DescriptionField);
            }

            if (xml.Element(FactoryCodeField) == null)
            {
                // The new factoryCode element is empty and is appended as the last child.
                xml.Add(new XElement(FactoryCodeField));
            }

            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.Entities.CashServerEntities.Device.DeviceSettings",
            "Brarovo.CashServer.Data.Entities.CashServerEntities.Device.CashRegisterSettings"
        };
    }
}
