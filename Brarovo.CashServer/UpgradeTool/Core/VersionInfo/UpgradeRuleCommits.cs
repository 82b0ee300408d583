using System;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    /// <summary>
    /// List of <see cref="Commit"/> objects referencing to versions with the appropriate upgrade rule
    /// </summary>
    internal sealed class UpgradeRuleCommits
    {
        /// <summary>
        /// <see cref="Commit"/> object referencing to commit to trunk branch with the upgrade rule
        /// </summary>
        private readonly Commit trunkCommit;

        /// <summary>
        /// <see cref="Commit"/> object referencing to commit to release branch with the upgrade rule
        /// </summary>
        private readonly Commit branchCommit;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="trunkCommit"><see cref="Commit"/> object referencing to commit to trunk branch with the upgrade rule</param>
        /// <param name="branchCommit"><see cref="Commit"/> object referencing to commit to release branch with the upgrade rule</param>
        /// <exception cref="ArgumentNullException"><paramref name="trunkCommit"/> equals null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="branchCommit"/> equals null</exception>
        internal UpgradeRuleCommits(Commit trunkCommit, Commit branchCommit) : this(trunkCommit)
        {
            // Chaining to the single-argument constructor means the trunk commit is checked first,
            // so a null trunk throws before a null branch.
            if (branchCommit == null)
                throw new ArgumentNullException(nameof(branchCommit));

            this.branchCommit = branchCommit;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="trunkCommit">Commit object referencing to commit to trunk branch with the upgrade rule</param>
        /// <exception cref="ArgumentNullException"><paramref name="trunkCommit"/> equals null</exception>
        internal UpgradeRuleCommits(Commit trunkCommit)
        {
            // Without a branch commit, BranchCommit stays null and the rule counts as present only
            // in trunk.
            if (trunkCommit == null)
                throw new ArgumentNullException(nameof(trunkCommit));

            this.trunkCommit = trunkCommit;
        }

        /// <summary>
        /// Commit object referencing to commit to trunk branch with the upgrade rule
        /// </summary>
        internal Commit TrunkCommit => trunkCommit;

        /// <summary>
        /// Commit object referencing to commit to release branch with the upgrade rule (equals null if upgrade rule appeared only in trunk)
        /// </summary>
        internal Commit BranchCommit => branchCommit;

        /// <summary>
        /// Checks if given version contains upgrade rule with which the instance of <see cref="UpgradeRuleCommits"/> is associated
        /// </summary>
        /// <param name="version">Version to check for upgrade rule containing</param>
        /// <returns>True if version contains upgrade rule</returns>
        /// <exception cref="ArgumentNullException"><paramref name="version"/> equals null</exception>
        internal bool Contains(BraratroVersion version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            // Matching is by exact publication version, not by version range: any other version
            // returns false even if it is later. The null check on branchCommit covers rules that
            // exist only in trunk.
            return trunkCommit.PublicationVersion == version ||
                (branchCommit != null && branchCommit.PublicationVersion == version); 
        }
    }
}
