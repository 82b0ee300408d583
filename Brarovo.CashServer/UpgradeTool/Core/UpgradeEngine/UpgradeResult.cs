using System;
using System.Collections.Generic;
using Brarovo.CashServer.UpgradeTool.Core.Entities;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// Outcome of <see cref="Upgrader.Upgrade"/>: the changed entities, the ids of the deleted
    /// ones and the rule number to store for the next upgrade.
    /// </summary>
    public sealed class UpgradeResult
    {
        private UpgradeResult(bool isSuccessful, int currentUpgradeRuleNumber, IReadOnlyCollection<Entity> updatedEntities, IReadOnlyCollection<Guid> deletedEntityIds)
        {
            IsSuccessful = isSuccessful;
            CurrentUpgradeRuleNumber = currentUpgradeRuleNumber;
            UpdatedEntities = updatedEntities;
            DeletedEntityIds = deletedEntityIds;
        }

        public static UpgradeResult CreateSuccessfulResult(int currentUpgradeRuleNumber, IReadOnlyCollection<Entity> updatedEntities, IReadOnlyCollection<Guid> deletedEntityIds)
        {
            if (updatedEntities == null)
                throw new ArgumentNullException(nameof(updatedEntities));
            if (deletedEntityIds == null)
                throw new ArgumentNullException(nameof(deletedEntityIds));
            return new UpgradeResult(true, currentUpgradeRuleNumber, updatedEntities, deletedEntityIds);
        }

        public static UpgradeResult CreateFailedResult() =>
            new UpgradeResult(false, 0, Array.Empty<Entity>(), Array.Empty<Guid>());

        public bool IsSuccessful { get; }

        public int CurrentUpgradeRuleNumber { get; }

        public IReadOnlyCollection<Entity> UpdatedEntities { get; }

        public IReadOnlyCollection<Guid> DeletedEntityIds { get; }
    }
}
