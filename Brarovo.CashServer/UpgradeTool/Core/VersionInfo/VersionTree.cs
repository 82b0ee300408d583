/*
 * Builds a doubly linked chain of upgrade rules ordered by version and answers which rules must
 * run to bring data from a given version up to the newest. The trunk chain holds every rule,
 * ordered by its trunk revision. Each branch gets its own chain, hung off the trunk by a branch
 * node spliced in before the first trunk node whose version is not lower. GetRules finds the start
 * and end points by walking the nodes and turns the path between them into forward and backward
 * steps. A rule that is stepped back over and later met going forward is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    internal sealed class VersionTree
    {
        internal VersionTree(IReadOnlyCollection<EntityUpdateRuleWithCommitInfos> rules)
        {
            if (rules == null)
                throw new ArgumentNullException(nameof(rules));
            if (rules.Count == 0)
                throw new ArgumentException("rules cannot be empty", nameof(rules));
            if (rules.Any(rule => rule == null))
                throw new ArgumentException("rules cannot contain null values", nameof(rules));

            // All rules go into the trunk chain, ordered by the revision of their trunk commit.
            Root = GetBranch(rules, rule => rule.CommitInfos.TrunkCommit);

            // Rules with a branch commit are grouped by the branch of that commit's published
            // version. Each group becomes its own chain, and the chains are sorted by the version
            // of their first node.
            var branches = rules
                .Where(rule => rule.CommitInfos.BranchCommit != null)
                .GroupBy(rule => rule.CommitInfos.BranchCommit.PublicationVersion.Branch)
                .Select(group => GetBranch(group.ToList(), rule => rule.CommitInfos.BranchCommit)
                )
                .OrderBy(node => node.Version)
                .ToList();
            var current = Root;
            foreach (var branch in branches)
            {
                // Branches are sorted, so current only ever moves forward. It stops at the first
                // node whose version is not lower than the branch's first node, or at the last
                // node.
                while (current.Version < branch.Version && current.Next != null)
                    current = current.Next;
                var branchNode = VersionTreeNode.CreateBranchNode(branch);
                // A branch newer than every node is appended after the last one.
                if (current.Version < branch.Version)
                {
                    current.Next = branchNode;
                    branchNode.Previous = current;
                    current = branchNode;
                    continue;
                }
                // Otherwise the branch node goes in just before current and takes over current's
                // previous link.
                branchNode.Next = current;
                branchNode.Previous = current.Previous;
                current.Previous = branchNode;
                if (branchNode.Previous != null)
                {
                    branchNode.Previous.Next = branchNode;
                }
                else
                {
                    // With no previous node, the branch node now heads the chain and becomes the
                    // root.
                    Root = branchNode;
                }
            }
        }

        /// <summary>
        /// Links the rules into a chain ordered by the revision read through commitAccessor and
        /// returns the first node. Each node's version is the published version of that same
        /// commit. nodes[0] exists because the constructor rejects an empty list and groups are
        /// never empty.
        /// </summary>
        private static VersionTreeNode GetBranch(IReadOnlyCollection<EntityUpdateRuleWithCommitInfos> rules, Func<EntityUpdateRuleWithCommitInfos, Commit> commitAccessor)
        {
            var nodes = rules.OrderBy(rule => commitAccessor(rule).Revision)
                .Select(rule => VersionTreeNode.CreateRuleNode(commitAccessor(rule).PublicationVersion, rule))
                .ToList();
            for (var i = 1; i < nodes.Count; ++i)
            {
                nodes[i - 1].Next = nodes[i];
                nodes[i].Previous = nodes[i - 1];
            }
            return nodes[0];
        }

        internal VersionTreeNode Root { get; }

        #region GetRules related

        internal IReadOnlyList<EntityUpdateRuleWithCommitInfos> GetRules(BraratroVersion fromVersion)
        {
            if (fromVersion == null)
                throw new ArgumentNullException(nameof(fromVersion));
            var fromPoint = GetPointFor(fromVersion);
            // The end point is taken at the highest possible version, so the path runs from
            // fromVersion to the end of the line that the walk selects for that version.
            var toPoint = GetPointFor(BraratroVersion.MaxVersion);
            return GetRules(GetSteps(fromPoint, toPoint)).ToList();
        }

        /// <summary>
        /// Rule R holds both a trunk commit and a branch commit, so it sits in both chains as the
        /// same object. Data on the branch past R gives the steps "back R" and later "forward R". R
        /// is then dropped from the result because the data already has it. Forward rules are
        /// returned in path order.
        /// </summary>
        private static IEnumerable<EntityUpdateRuleWithCommitInfos> GetRules(IEnumerable<Step> steps)
        {
            var rulesToDowngrade = new HashSet<IEntityUpgradeRule>();
            foreach (var step in steps)
            {
                if (step.Forward)
                {
                    // Remove returns true only when a backward step left the rule pending, and it
                    // consumes that entry so a later forward step is kept.
                    if (!rulesToDowngrade.Remove(step.Rule))
                    {
                        yield return step.Rule;
                    }
                }
                else
                {
                    rulesToDowngrade.Add(step.Rule);
                }
            }
        }

        private VersionPoint GetPointFor(BraratroVersion pointVersion)
        {
            return Root.GetPointForVersion(true, Root, pointVersion);
        }

        private IEnumerable<Step> GetSteps(VersionPoint from, VersionPoint to)
        {
            // On the same line, the walk goes forward from the node after the start point up to
            // and including the end version. It emits each rule node and steps over branch nodes.
            if (from.InSameBranchWith(to))
            {
                var currentNode = from.NextNode;
                while (currentNode != null && currentNode.Version <= to.Version)
                {
                    if (currentNode.IsRuleNode)
                    {
                        yield return new Step(true, currentNode.Rule);
                    }
                    currentNode = currentNode.Next;
                }
            }
            else if (from.InTrunk)
            {
                // From the trunk into a branch, the walk first goes along the trunk to the point
                // where the target's branch hangs off. It then goes along the branch, from just
                // before its first node to the target.
                foreach (var step in GetSteps(from, VersionPoint.GetBranchPoint(to, Root)))
                {
                    yield return step;
                }
                foreach (var step in GetSteps(VersionPoint.GetPointBeforeBranchRoot(to), to))
                {
                    yield return step;
                }
            }
            else
            {
                // From a branch, the walk steps backward over the rules this branch has already
                // applied, back to the branch point. It then continues from that branch point
                // toward the target.
                var fromBranchPoint = VersionPoint.GetBranchPoint(from, Root);
                var currentNode = from.InNode ? from.PointNode : from.PreviousNode;
                while (currentNode != fromBranchPoint.PointNode)
                {
                    yield return new Step(false, currentNode.Rule);
                    currentNode = currentNode.Previous;
                }
                foreach (var step in GetSteps(fromBranchPoint, to))
                {
                    yield return step;
                }
            }
        }

        /// <summary>
        /// One move along the path. Forward means the rule should run. Backward means the starting
        /// data already has the rule.
        /// </summary>
        private sealed class Step
        {
            internal Step(bool forward, EntityUpdateRuleWithCommitInfos rule)
            {
                Forward = forward;
                Rule = rule;
            }

            public bool Forward { get; }
            public EntityUpdateRuleWithCommitInfos Rule { get; }
        }

        #endregion
    }
}
