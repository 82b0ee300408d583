/*
 * Upgrades stored entities. It loads the rules that follow a start point, passes every entity
 * through the entity rules one by one, then runs the action rules once, and packs the outcome into
 * an UpgradeResult. Update rules rewrite an entity's XML and may change its type. Delete rules can
 * stop an entity's upgrade and report its id as deleted instead. Action rules run only when no
 * entity step threw; an exception there gives a failed result and skips every action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using log4net;

using Brarovo.CashServer.UpgradeTool.Core.Entities;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeRules;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// Интерфейс для обновлений интерфейсов
    /// </summary>
#pragma warning disable 1591 // комментарии для результата будут излишни
    public static class Upgrader
    {
        /// <summary>
        /// Loads the rules from a start point built from 0 and returns MaxUpgradeRuleNumber, which
        /// counts only rules that are not EntityUpdateRuleWithCommitInfos and throws
        /// InvalidOperationException when nothing was loaded.
        /// </summary>
        public static int GetMaxUpgradeRuleNumber(ILog log)
        {
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            log.Info(@"Start getting max upgrade rule number");
            var maxUpgradeRuleNumber = LoadUpgradeRules(log, new UpgradeStartPoint(0)).MaxUpgradeRuleNumber;
            log.InfoFormat(@"Getting max upgrade rule number completed, max upgrade rule number is {0}", maxUpgradeRuleNumber);

            return maxUpgradeRuleNumber;
        }

        #region Upgrade

        /// <summary>
        /// Every argument is checked for null before any rule is loaded. The result is failed only
        /// when the entity step threw. Otherwise it is successful and holds the upgraded entities,
        /// the ids of deleted entities and a rule number. Exceptions thrown by action rules are not
        /// caught here and reach the caller.
        /// </summary>
        public static UpgradeResult Upgrade(
            IReadOnlyCollection<Entity> entities,
            UpgradeStartPoint startPoint,
            string homePath,
            string pluginsPath,
            ILog log)
        {
            if (entities == null)
            {
                throw new ArgumentNullException(nameof(entities));
            }
            if (startPoint == null)
            {
                throw new ArgumentNullException(nameof(startPoint));
            }
            if (homePath == null)
            {
                throw new ArgumentNullException(nameof(homePath));
            }
            if (pluginsPath == null)
            {
                throw new ArgumentNullException(nameof(pluginsPath));
            }
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            log.InfoFormat(@"Start upgrade front entities from {0}", startPoint);

            var upgradeRulesInfo = LoadUpgradeRules(log, startPoint);
            // With nothing newer than the start point, no entity is touched and no action runs.
            // The number comes from a second, full load, because MaxUpgradeRuleNumber of this
            // empty set would throw.
            if (upgradeRulesInfo.IsEmpty)
            {
                log.Info(@"Upgrade front entities completed");
                return UpgradeResult.CreateSuccessfulResult(GetMaxUpgradeRuleNumber(log), Array.Empty<Entity>(), Array.Empty<Guid>());
            }

            // накатываем дельту: 1) меняем интерфейсы; 2) выполняем операции
            var upgradeFrontResult = ApplyRulesForEntities(entities, upgradeRulesInfo.Rules.OfType<IEntityUpgradeRule>().ToList(), log);
            var upgradedEntities = upgradeFrontResult.upgradedEntities;
            var deletedCashServerIds = upgradeFrontResult.deletedCashServerIds;

            // Null is ApplyRulesForEntities' failure marker. An empty collection, returned when
            // there are no entities or no entity rules, still counts as success, and the actions
            // below still run.
            if (upgradedEntities == null)
            {
                log.Info(@"Failed to upgrade front enities");
                return UpgradeResult.CreateFailedResult();
            }

            log.Info(@"Upgrade for front entites completed");
            log.Info(@"Executing upgrade actions...");
            // Actions run once per upgrade, whatever the number of entities, in the order in which
            // the loaded rules are listed.
            ExecuteUpgradeActions(upgradeRulesInfo.Rules.OfType<IActionUpgradeRule>().ToList(), homePath, pluginsPath, log);
            log.Info(@"Executing upgrade actions completed");

            // The number reported is the highest among the loaded rules without commit infos, not
            // among all rules in the assembly.
            return UpgradeResult.CreateSuccessfulResult(upgradeRulesInfo.MaxUpgradeRuleNumber, upgradedEntities, deletedCashServerIds);
        }

        /// <summary>
        /// Wraps UpgradeRulesInfo.Create with logging of the loaded count. Exceptions from Create,
        /// including a failure to create any rule instance, pass through unchanged.
        /// </summary>
        private static UpgradeRulesInfo LoadUpgradeRules(ILog log, UpgradeStartPoint startPoint)
        {
            log.InfoFormat(@"Start loading upgrade rules from {0}", startPoint);

            var upgradeRulesInfo = UpgradeRulesInfo.Create(startPoint, log);

            if (upgradeRulesInfo.IsEmpty)
            {
                log.InfoFormat(@"Upgrade rules loading from {0} completed, 0 upgrade rules loaded, nothing to apply", startPoint);
            }
            else
            {
                log.InfoFormat(@"Upgrade rules loading from {0} completed, {1} upgrade rules loaded", startPoint, upgradeRulesInfo.Rules.Count);
            }

            return upgradeRulesInfo;
        }

        private static (IReadOnlyCollection<Entity> upgradedEntities, IReadOnlyCollection<Guid> deletedCashServerIds) ApplyRulesForEntities(
            IReadOnlyCollection<Entity> entities,
            IReadOnlyList<IEntityUpgradeRule> entityRules,
            ILog log)
        {
            if (entities == null)
            {
                throw new ArgumentNullException(nameof(entities));
            }
            if (entityRules == null)
            {
                throw new ArgumentNullException(nameof(entityRules));
            }
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            // This returns empty arrays, not null, so Upgrade treats it as success. When entities
            // exist but no entity rules were loaded, none of the input entities appear in the
            // upgraded list.
            if (entities.IsEmpty() || entityRules.IsEmpty())
            {
                return (Array.Empty<Entity>(), Array.Empty<Guid>());
            }

            log.Info(@"Start upgrade entities by upgrade rules");

            try
            {
                var entitiesInfo = new StringBuilder();
                entitiesInfo.AppendLine(@"List of entities before upgrade:");
                foreach (var entity in entities)
                {
                    entitiesInfo.AppendLine($@"ID={entity.Id}, Type={entity.Type}, Xml={entity.XmlText}");
                }
                log.Trace(entitiesInfo.ToString());

                var upgradedEntities = new List<Entity>();
                var deletedCashServerIds = new List<Guid>();
                // Each entity lands in exactly one list: Left adds the upgraded entity and Right
                // adds the deleted id. Input order is kept, minus the deleted entities.
                foreach (var sourceEntity in entities)
                {
                    var upgradeResult = ApplyRulesForEntity(sourceEntity, entityRules, log);
                    upgradeResult.Case(
                        upgradedEntity => upgradedEntities.Add(upgradedEntity),
                        deletedCashServerId => deletedCashServerIds.Add(deletedCashServerId));
                }

                log.Info(@"Upgrade entities by upgrade rules completed");

                return (upgradedEntities, deletedCashServerIds);
            }
            catch (Exception ex)
            {
                // One exception from any entity discards the results of every entity handled so
                // far. OutOfMemoryException and ThreadAbortException are rethrown. Every other
                // exception becomes the (null, empty) failure marker.
                log.Fatal(@"Failed to upgrade entities by upgrade rules, unexpected error occurred", ex);
                if (ex is OutOfMemoryException || ex is ThreadAbortException)
                {
                    throw;
                }
                return (null, Array.Empty<Guid>());
            }
        }

        /// <summary>
        /// Rules are chained. Each applicable update rule receives the entity that the previous
        /// rule produced, and applicability is tested against the current type, so a rule that
        /// changes the type decides which later rules match. Example: with rules 73, 74 and 75 in
        /// that order, an order holding a BraratroNet payment is counted once by 73, which answers
        /// delete. Rules 74 and 75 never run, and the method returns Right(id) with a count of 1.
        /// </summary>
        private static Either<Entity, Guid> ApplyRulesForEntity(
            Entity sourceEntity,
            IReadOnlyList<IEntityUpgradeRule> entityRules,
            ILog log)
        {
            log.DebugFormat(
                @"Start upgrade entity of type '{0}' with id {1}",
                sourceEntity.Type,
                sourceEntity.Id);

            var upgradedEntity = sourceEntity;
            var appliedUpgradeRulesCount = 0;
            foreach (var rule in entityRules)
            {
                if (!rule.SourceTypes.Contains(upgradedEntity.Type))
                {
                    log.DebugFormat(
                        @"Upgrade rule '{0}' is not applicable for entity of type '{1}'",
                        rule.GetType(),
                        upgradedEntity.Type);
                    continue;
                }
                // The count includes delete rules that decline to delete, so it counts applicable
                // rules, not only those that changed the XML.
                appliedUpgradeRulesCount++;

                if (rule is IEntityUpdateRule updateRule)
                {
                    upgradedEntity = ApplyRuleForEntity(upgradedEntity, updateRule, log);
                    continue;
                }

                // Any applicable rule that is not an IEntityUpdateRule is cast to
                // IEntityDeleteRule. A rule that implements neither throws InvalidCastException
                // here, which ApplyRulesForEntities turns into a failed upgrade.
                if (ShouldDeleteEntity(upgradedEntity, (IEntityDeleteRule)rule, log))
                {
                    log.DebugFormat(
                        @"Entity {0} upgrade halted, {1} upgrade rules applied",
                        upgradedEntity.Id,
                        appliedUpgradeRulesCount);
                    // Deletion ends the loop, so later rules never see this entity. The id is
                    // taken from the entity as upgraded so far.
                    return Either<Entity, Guid>.CreateRight(upgradedEntity.Id);
                }
            }

            log.DebugFormat(
                @"Entity {0} upgrade completed, {1} upgrade rules applied",
                   upgradedEntity.Id,
                   appliedUpgradeRulesCount);
            return Either<Entity, Guid>.CreateLeft(upgradedEntity);
        }

        /// <summary>
        /// rule.Apply edits the XML returned by GetCopyOfXml in place and returns a type name. That
        /// name and the edited XML build the new Entity, and comparing the name with the old type
        /// picks the log message.
        /// </summary>
        private static Entity ApplyRuleForEntity(Entity sourceEntity, IEntityUpdateRule rule, ILog log)
        {
            log.DebugFormat(
                @"Start upgrade entity of type '{0}' with id {1} by upgrade rule '{2}'",
                   sourceEntity.Type,
                   sourceEntity.Id,
                   rule.GetType());

            log.TraceFormat(
                @"Xml for entity {0} before upgrade:" + Environment.NewLine + "{1}",
                   sourceEntity.Id,
                   sourceEntity.XmlText);
            var newEntityXml = sourceEntity.GetCopyOfXml();
            var newEntityType = rule.Apply(newEntityXml, sourceEntity.Type);
            var newEntity = new Entity(sourceEntity, newEntityType, newEntityXml);

            if (newEntity.Type != sourceEntity.Type)
            {
                log.DebugFormat(
                    @"Entity {0} upgraded, entity type changed to '{1}'",
                    newEntity.Id,
                    newEntity.Type);
            }
            else
            {
                log.DebugFormat(
                    @"Entity {0} upgraded, entity type not changed",
                    newEntity.Id);
            }
            log.TraceFormat(
                @"Xml for entity {0} after upgrade:" + Environment.NewLine + "{1}",
                newEntity.Id,
                newEntity.XmlText);

            return newEntity;
        }

        /// <summary>
        /// Only the bool result is used. Any edit a delete rule makes to this XML is dropped, and a
        /// kept entity continues with its XML as it was before the check.
        /// </summary>
        private static bool ShouldDeleteEntity(Entity sourceEntity, IEntityDeleteRule rule, ILog log)
        {
            log.DebugFormat(
                @"Checking delete condition for entity of type '{0}' with id {1} by delete rule '{2}'",
                sourceEntity.Type,
                sourceEntity.Id,
                rule.GetType());

            log.TraceFormat(
                @"Xml for entity {0} before checking:" + Environment.NewLine + "{1}",
                sourceEntity.Id,
                sourceEntity.XmlText);
            var newEntityXml = sourceEntity.GetCopyOfXml();
            var shouldDelete = rule.ShouldDelete(newEntityXml, sourceEntity.Type);
            log.DebugFormat(
                @"Entity {0} of type '{1}' {2} be deleted",
                sourceEntity.Id,
                sourceEntity.Type,
                shouldDelete ? @"will" : @"won't");

            return shouldDelete;
        }

        /// <summary>
        /// Each action runs once, in list order, with the same two paths, which Upgrade has already
        /// checked for null. An exception from one action stops the remaining actions and leaves
        /// Upgrade.
        /// </summary>
        private static void ExecuteUpgradeActions(
            IReadOnlyList<IActionUpgradeRule> actions,
            string homePath,
            string pluginsPath,
            ILog log)
        {
            if (actions == null)
            {
                throw new ArgumentNullException(nameof(actions));
            }
            if (log == null)
            {
                throw new ArgumentNullException(nameof(log));
            }

            foreach (var rule in actions)
            {
                log.Debug($@"Executing upgrade action {rule.GetType().Name}...");
                rule.Execute(homePath, pluginsPath, log);
            }
        }

        #endregion
    }
#pragma warning restore 1591
}
