/*
 * Prefixes the cls attribute of a LongRunningOperation's task element with Front; for example, the
 * value X becomes FrontX. A missing task or cls leaves the entity unchanged.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Перед типом операции присутствует "короткое" имя сборки операции.
    /// Правило меняет "короткое" имя на имя перенесенное в CashServer.Front.Data.
    /// </summary>
    internal sealed class RMS56575LongRunningOperationTaskTypeUpgradeRule : IEntityUpdateRule
    {
        private const string NewTypePrefix = "Front";

        public int Number => 78;

        public string Apply(XElement xml, string sourceType)
        {
            var task = xml.Element("task");
            if (task == null) return sourceType;

            var type = task.Attribute("cls");
            if (type == null) return sourceType;

            var typeValue = type.Value;
            // Values that already start with Front are skipped, so reruns do not add the prefix
            // twice.
            if (typeValue.StartsWith(NewTypePrefix)) return sourceType;

            type.Value = NewTypePrefix + typeValue;
            return sourceType;
        }

        public string[] SourceTypes { get; } =
        {
            "Brarovo.CashServer.Data.LongRunningOperations.LongRunningOperation"
        };
    }
}
