/*
 * Defines the two kinds of node in the version chain. A rule node carries an upgrade rule at one
 * of its published versions. A branch node sits in the trunk just before its branch and points to
 * that branch's first node. Nodes link through Previous and Next. GetPointForVersion walks these
 * links, stepping into a branch when the requested version belongs to it, to find whether a
 * version falls on a node or between two nodes.
 */
using System;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    internal abstract class VersionTreeNode
    {
        internal static VersionTreeNode CreateBranchNode(VersionTreeNode branch)
        {
            // The branch node's version is created just before the version of the branch's first
            // node, so in ordering it falls right ahead of that node.
            return new BranchNode(BraratroVersion.CreateBefore(branch.Version), branch);
        }

        internal static VersionTreeNode CreateRuleNode(BraratroVersion version, EntityUpdateRuleWithCommitInfos rule)
        {
            return new RuleNode(version, rule);
        }

        #region Concrete node types

        private sealed class RuleNode : VersionTreeNode
        {
            private readonly EntityUpdateRuleWithCommitInfos rule;

            internal RuleNode(BraratroVersion version, EntityUpdateRuleWithCommitInfos rule) :
                base(version)
            {
                if (rule == null)
                    throw new ArgumentNullException(nameof(rule));
                // The node's version must be one of the rule's own commit versions, so a rule
                // cannot be placed at a version it does not belong to.
                if (!rule.CommitInfos.Contains(version))
                    throw new ArgumentException("rule commit infos must contain version", nameof(rule));
                this.rule = rule;
            }

            #region Overrides

            internal override bool IsBranchNode => false;

            internal override EntityUpdateRuleWithCommitInfos Rule => rule;

            /// <summary>
            /// Rule nodes have no branch and branch nodes have no rule. Check IsBranchNode or
            /// IsRuleNode before reading either, because the other one throws.
            /// </summary>
            internal override VersionTreeNode BranchRoot => throw new NotSupportedException();

            #endregion
        }

        private sealed class BranchNode : VersionTreeNode
        {
            private readonly VersionTreeNode branchRoot;

            internal BranchNode(BraratroVersion version, VersionTreeNode branchRoot) :
                base(version)
            {
                if (branchRoot == null)
                    throw new ArgumentNullException(nameof(branchRoot));
                this.branchRoot = branchRoot;
                // Only the branch's first node links back to the branch node. The branch node's
                // own Next and Previous stay in the trunk, so the branch chain is reached forward
                // only through BranchRoot.
                branchRoot.Previous = this;
            }

            #region Overrides

            internal override bool IsBranchNode => true;

            internal override EntityUpdateRuleWithCommitInfos Rule => throw new NotSupportedException();

            internal override VersionTreeNode BranchRoot => branchRoot;

            #endregion
        }

        #endregion

        #region Ctor

        private readonly BraratroVersion version;

        private VersionTreeNode(BraratroVersion version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            this.version = version;
        }

        #endregion

        #region Node tree linking

        internal VersionTreeNode Previous { get; set; }
        internal VersionTreeNode Next { get; set; }

        #endregion

        #region Node info

        internal abstract bool IsBranchNode { get; }
        internal bool IsRuleNode => !IsBranchNode;

        internal BraratroVersion Version => version;
        internal abstract EntityUpdateRuleWithCommitInfos Rule { get; }

        internal abstract VersionTreeNode BranchRoot { get; }

        #endregion

        #region Point related

        /// <summary>
        /// Recursive walk that starts at this node. inTrunk and branchRoot describe the line being
        /// walked and change once the walk enters a branch. The result is either a point on a node
        /// whose version matches or a point between this node and the next one.
        /// </summary>
        internal VersionPoint GetPointForVersion(bool inTrunk, VersionTreeNode branchRoot, BraratroVersion pointVersion)
        {
            if (branchRoot == null)
                throw new ArgumentNullException(nameof(branchRoot));
            if (pointVersion == null)
                throw new ArgumentNullException(nameof(pointVersion));

            if (pointVersion == Version)
            {
                return VersionPoint.Create(pointVersion, inTrunk, branchRoot, this);
            }

            if (pointVersion < Version)
            {
                // Recursive calls happen only when the version is not below the next node's
                // version, so this case arises only at the starting node. The point then lies
                // before it.
                return VersionPoint.Create(pointVersion, inTrunk, branchRoot, null, this);
            }

            VersionTreeNode nextNode;
            if (IsRuleNode)
            {
                nextNode = Next;
            }
            else if (BranchRoot.Version.Branch == pointVersion.Branch)
            {
                inTrunk = false;
                nextNode = BranchRoot;
                branchRoot = BranchRoot;
            }
            else
            {
                nextNode = Next;
            }
            // At the end of the line, the point lies after this node with nothing following.
            if (nextNode == null)
            {
                return VersionPoint.Create(pointVersion, inTrunk, branchRoot, this, null);
            }
            // The target lies strictly between this node and the next one, so the search stops
            // here.
            if (pointVersion < nextNode.Version)
            {
                return VersionPoint.Create(pointVersion, inTrunk, branchRoot, this, nextNode);
            }
            // Otherwise the target is at or beyond the next node, and the same test repeats from
            // there.
            return nextNode.GetPointForVersion(inTrunk, branchRoot, pointVersion);
        }

        #endregion
    }
}
