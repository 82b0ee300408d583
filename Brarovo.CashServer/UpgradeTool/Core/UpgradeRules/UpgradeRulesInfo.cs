using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
    /// <summary>
    /// Правила обновлений
    /// </summary>
    internal sealed class UpgradeRulesInfo
    {
        #region Основные части

        #region Создание

        /// <summary>
        /// Создание правил обновлений
        /// </summary>
        /// <param name="startPoint">Переход для старта обновления</param>
        /// <param name="log">Журнал обновлений</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="startPoint"/> не определен</para>
        /// <para><paramref name="log"/> не определен</para>
        /// </exception>
        /// <returns>Правила обновлений</returns>
        internal static UpgradeRulesInfo Create(UpgradeStartPoint startPoint, ILog log)
        {
            if (startPoint == null)
            {
                throw new ArgumentNullException(nameof(startPoint));
            }
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            var rules = GetRules(startPoint, log);
            return new UpgradeRulesInfo(rules);
        }

        /// <summary>
        /// Чтение правил обновлений
        /// </summary>
        /// <param name="startPoint">Переход для старта обновления</param>
        /// <param name="log">Журнал обновлений</param>
        /// <returns>Правила обновлений</returns>
        private static IReadOnlyList<IUpgradeRule> GetRules(UpgradeStartPoint startPoint, ILog log)
        {
            // Every concrete, non-nested, non-generic IUpgradeRule type in this assembly is picked
            // up, so adding a class is enough to register a rule. Each one needs a public
            // parameterless constructor.
            var concreteUpgradeRuleTypes = typeof(UpgradeRulesInfo).Assembly.GetTypes()
                .Where(type =>
                       !type.IsAbstract && !type.IsInterface && !type.IsNested && !type.IsGenericTypeDefinition &&
                       typeof(IUpgradeRule).IsAssignableFrom(type))
                .ToList();
            if (concreteUpgradeRuleTypes.Count == 0)
            {
                // в сборке нет ни одного конкретного правила
                return Array.Empty<IEntityUpgradeRule>();
            }

            var allRules = CreateRules(concreteUpgradeRuleTypes, log);
            return FilterRulesByVersionAndNumber(allRules, startPoint, log);
        }

        /// <summary>
        /// Создание правил обновлений
        /// </summary>
        /// <param name="upgradeRuleTypes">Типы правил обновлений</param>
        /// <param name="log">Журнал обновлений</param>
        /// <returns>Правила обновлений</returns>
        private static IReadOnlyList<IUpgradeRule> CreateRules(
            IReadOnlyCollection<Type> upgradeRuleTypes,
            ILog log)
        {
            log.InfoFormat(@"Start to create upgrade rules ({0} rules to create)", upgradeRuleTypes.Count);

            // сначала правила c информацией о ветках (см. VersionTree), затем правила без информации о ветках
            List<IUpgradeRule> allRules = upgradeRuleTypes.
                Select(ruleType => CreateRule(ruleType, log)).
                OrderByDescending(rule => rule is EntityUpdateRuleWithCommitInfos).
                ThenBy(rule =>
                {
                    if (rule is EntityUpdateRuleWithCommitInfos ruleWithCommitInfos)
                    {
                        return ruleWithCommitInfos.CommitInfos.TrunkCommit.Revision;
                    }
                    return rule.Number;
                }).
                ToList();

            log.InfoFormat(@"Upgrade rules creation completed, {0} rules created", allRules.Count);

            return allRules;
        }

        /// <summary>
        /// Создание правила обновления
        /// </summary>
        /// <param name="upgradeRuleType">Тип правила обновления</param>
        /// <param name="log">Журнал обновлений</param>
        /// <returns>Правило обновления</returns>
        private static IUpgradeRule CreateRule(Type upgradeRuleType, ILog log)
        {
            IUpgradeRule rule;
            try
            {
                // Any rule type that cannot be created stops the whole load, not just that rule.
                rule = (IUpgradeRule)Activator.CreateInstance(upgradeRuleType);
            }
            catch (Exception ex)
            {
                log.Error(@"Failed to create upgrade rule from type '" + upgradeRuleType.Name + @"'", ex);
                throw;
            }

            if (rule is EntityUpdateRuleWithCommitInfos ruleWithCommitInfos)
            {
                log.DebugFormat(
                    @"Upgrade rule from type '{0}' created - revision: {1}",
                    upgradeRuleType.Name,
                    ruleWithCommitInfos.CommitInfos.TrunkCommit.Revision);
            }
            else
            {
                log.DebugFormat(
                    @"Upgrade rule from type '{0}' created - number: {1}",
                    upgradeRuleType.Name,
                    rule.Number);
            }

            return rule;
        }

        /// <summary>
        /// Фильтрация правил обновлений с учетом версии и номера правила обновлений
        /// </summary>
        /// <param name="allRules">Все правила обновлений</param>
        /// <param name="startPoint">Переход для старта обновления</param>
        /// <param name="log">Журнал обновлений</param>
        /// <returns>Отфильтрованные правила обновлений</returns>
        private static IReadOnlyList<IUpgradeRule> FilterRulesByVersionAndNumber(
            IReadOnlyCollection<IUpgradeRule> allRules,
            UpgradeStartPoint startPoint,
            ILog log)
        {
            log.InfoFormat(
                @"Start to filter upgrade rules (filtering {0}, {1} rules before filtering)",
                startPoint,
                allRules.Count);

            // разделение правил на старые, которые более привязаны к работе с транком, и новые
            allRules.Split(out List<EntityUpdateRuleWithCommitInfos> rulesWithCommitInfos, out List<IUpgradeRule> rulesWithoutCommitInfos);

            // фильтрация старых правил по версии обновления
            IReadOnlyList<EntityUpdateRuleWithCommitInfos> filteredRulesWithCommitInfos;
            // Commit-info rules only run when the start point carries a version; without one, all
            // of them are skipped.
            if (!startPoint.HasVersion)
            {
                filteredRulesWithCommitInfos = Array.Empty<EntityUpdateRuleWithCommitInfos>();
            }
            else
            {
                var versionTree = new VersionTree(rulesWithCommitInfos);
                filteredRulesWithCommitInfos = versionTree.GetRules(startPoint.Version);
            }

            // фильтрация новых правил по номеру правила обновления
            var fromRuleNumber = startPoint.HasRuleNumber ? startPoint.RuleNumber : 0;
            // Only numbers strictly above the last applied one pass. For example, a start point of
            // 75 keeps 77 and drops 73, 74 and 75; with no rule number, every numbered rule
            // passes.
            var filteredRulesWithoutCommitInfos = rulesWithoutCommitInfos.Where(rule => rule.Number > fromRuleNumber);

            // объединение результирующих правил
            var filteredAllRules = filteredRulesWithCommitInfos.Concat(filteredRulesWithoutCommitInfos)
                .ToList();

            // The count of filtered-out rules relies on the filtered list being a subset of all
            // rules.
            log.InfoFormat(
                @"Upgrade rules filtering completed, {0} rules filtered out, {1} rules remains",
                allRules.Count - filteredAllRules.Count,
                filteredAllRules.Count);

            return filteredAllRules;
        }

        #endregion

        #region Доступ к результирующим правилам

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="rules">Результирующие правила обновлений</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="rules"/> не определен</para>
        /// </exception>
        private UpgradeRulesInfo(IReadOnlyList<IUpgradeRule> rules)
        {
            if (rules == null)
            {
                throw new ArgumentNullException(nameof(rules));
            }
            Rules = rules;
        }

        /// <summary>
        /// Результирующие правила обновлений
        /// </summary>
        internal IReadOnlyList<IUpgradeRule> Rules { get; }

        /// <summary>
        /// Максимальный номер правила обновлений
        /// </summary>
        /// <exception cref="InvalidOperationException">Нет ни одного правила обновлений</exception>
        internal int MaxUpgradeRuleNumber
        {
            get
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException();
                }
                // Commit-info rules are left out because their Number throws. If only such rules
                // remain, Max gets an empty sequence and throws.
                return Rules
                    .Where(rule => !(rule is EntityUpdateRuleWithCommitInfos))
                    .Max(rule => rule.Number);
            }
        }

        /// <summary>
        /// Признак того, что нет ни одного правила обновлений
        /// </summary>
        internal bool IsEmpty => Rules.Count == 0;

        #endregion

        #endregion
    }
}
