using System;
using Brarovo.CashServer.UpgradeTool.Core.VersionInfo;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine
{
    /// <summary>
    /// Where an upgrade starts: after the last applied rule number, or from the version the
    /// entities were saved with (the older rules with commit infos are chosen by version).
    /// </summary>
    public sealed class UpgradeStartPoint
    {
        private readonly BraratroVersion version;
        private readonly int ruleNumber;

        /// <summary>Starts after the rule with number <paramref name="ruleNumber"/>.</summary>
        public UpgradeStartPoint(int ruleNumber)
        {
            this.ruleNumber = ruleNumber;
            HasRuleNumber = true;
        }

        /// <summary>Starts from the version the entities were saved with.</summary>
        public UpgradeStartPoint(BraratroVersion version)
        {
            this.version = version ?? throw new ArgumentNullException(nameof(version));
        }

        public bool HasVersion => version != null;

        public BraratroVersion Version => version ?? throw new InvalidOperationException("The start point has no version.");

        public bool HasRuleNumber { get; }

        public int RuleNumber => HasRuleNumber ? ruleNumber : throw new InvalidOperationException("The start point has no rule number.");

        public override string ToString() => HasVersion ? "version " + version : "rule number " + ruleNumber;
    }
}
