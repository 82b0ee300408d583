using System;
using System.Xml.Linq;

using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// Правило обновления интерфейса, использующее информацию о ветках в транке (устарело)
    /// </summary>
    internal abstract class EntityUpdateRuleWithCommitInfos : IEntityUpdateRule
    {
        /// <summary>
        /// Информация о ветках в транке, необходимая при обновлении подсистемы UpdateTool.exe (устарело)
        /// </summary>
        /// <remarks>
        /// Данное свойство требуется до тех пор, пока не будет обновлена подсистема UpdateTool.exe.
        /// После обновления - от него можно будет избавиться.
        /// </remarks>
        [Obsolete(@"Будет удалено после того как будет исправлена подсистема UpdateTool.exe")]
        public abstract UpgradeRuleCommits CommitInfos { get; }

        #region Реализация IUpgradeRule

        /// <inheritdoc/>
        /// <exception cref="NotSupportedException">
        /// В данной реализации номера правила обновления не существует
        /// </exception>
        public int Number => throw new NotSupportedException();

        /// <inheritdoc/>
        public abstract string[] SourceTypes { get; }

        /// <inheritdoc/>
        public abstract string Apply(XElement xml, string sourceType);

        #endregion
    }
}
