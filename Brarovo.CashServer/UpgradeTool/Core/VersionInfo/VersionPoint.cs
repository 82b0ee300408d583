using System;

namespace Brarovo.CashServer.UpgradeTool.Core.VersionInfo
{
    /// <summary>
    /// Object which represents braratro Automation version as a point in graph roled by
    /// <see cref="VersionTreeNode"/> objects according to versions order.
    /// </summary>
    internal abstract class VersionPoint
    {
        /// <summary>
        /// Version object representing braratro Automation image version represented by given <see cref="VersionPoint"/> instance
        /// </summary>
        private readonly BraratroVersion version;

        /// <summary>
        /// Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch with <see cref="branchRoot"/> (<c>False</c>)
        /// </summary>
        private readonly bool inTrunk;

        /// <summary>
        /// Upgrade rule version closest "from above" to current object and which has same publication branch as version
        /// represented by current object
        /// </summary>
        private readonly VersionTreeNode branchRoot;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="version"><see cref="BraratroVersion"/> object representing braratro Automation version with which version point is associated</param>
        /// <param name="inTrunk">
        ///     Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch
        ///     with <see cref="branchRoot"/> (<c>False</c>)
        /// </param>
        /// <param name="branchRoot">
        ///     Upgrade rule version closest "from above" to current object and which has same publication branch
        ///     as version represented by current object
        /// </param>
        private VersionPoint(BraratroVersion version, bool inTrunk, VersionTreeNode branchRoot)
        {
            // Both checks run for every point, so every point always has a version and a branch
            // root.
            if (version == null)
                throw new ArgumentNullException(nameof(version));

            if (branchRoot == null)
                throw new ArgumentNullException(nameof(branchRoot));

            // The fields are readonly and set only here, so a point cannot move after it is
            // created.
            this.version = version;
            this.inTrunk = inTrunk;
            this.branchRoot = branchRoot;
        }

        /// <summary>
        /// Version object representing braratro Automation image version represented by given <see cref="VersionPoint"/> instance
        /// </summary>
        internal BraratroVersion Version => version;

        /// <summary>
        /// Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch with <see cref="branchRoot"/> (<c>False</c>)
        /// </summary>
        internal bool InTrunk => inTrunk;

        /// <summary>
        /// True if point represents a version context node, false if it is located between nodes
        /// </summary>
        internal abstract bool InNode { get; }

        /// <summary>
        /// Next <see cref="VersionTreeNode"/> after point <c>from below</c> not depending on hat, whether version represented by <see cref="VersionPoint"/>
        /// lays between nodes in graph or precisely in node. If current point is trunk point, then <see cref="NextNode"/>
        /// represents trunk branch <see cref="VersionTreeNode"/>. If current point is branch point, then <see cref="NextNode"/>
        /// represents branch <see cref="VersionTreeNode"/>
        /// </summary>
        internal abstract VersionTreeNode NextNode { get; }

        /// <summary>
        /// <see cref="VersionTreeNode"/> which represents version context on which current object is created if such exists,
        /// null - otherwise.
        /// </summary>
        internal abstract VersionTreeNode PointNode { get; }

        /// <summary>
        /// Previous <see cref="VersionTreeNode"/> <c>from above</c> not depending on hat, whether version represented by <see cref="VersionPoint"/>
        /// lays between nodes in graph or precisely in node. If current point is trunk point, then <see cref="PreviousNode"/>
        /// represents trunk branch <see cref="VersionTreeNode"/> (if any). If current point is branch point, then <see cref="PreviousNode"/>
        /// represents branch <see cref="VersionTreeNode"/> (if any)
        /// </summary>
        internal abstract VersionTreeNode PreviousNode { get; }
        
        /// <summary>
        /// Creates point as object representing version context on which the <see cref="VersionTreeNode"/> is created
        /// </summary>
        /// <param name="version"><see cref="BraratroVersion"/> object representing braratro Automation version with which version point is associated</param>
        /// <param name="inTrunk">
        ///     Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch
        ///     with <see cref="VersionPoint.branchRoot"/> (<c>False</c>)
        /// </param>
        /// <param name="branchRoot">
        ///     Upgrade rule version closest "from above" to current object and which has same publication branch
        ///     as version represented by current object
        /// </param>
        /// <param name="pointNode">
        ///     <see cref="VersionTreeNode"/> which represents version context on which current object is created if such exists,
        ///     null - otherwise.
        /// </param>
        /// <returns>Created point</returns>
        internal static VersionPoint Create(BraratroVersion version, bool inTrunk, VersionTreeNode branchRoot, VersionTreeNode pointNode)
        {
            // The in-node point also requires a non-null pointNode and throws
            // ArgumentNullException if it is null.
            return new VersionPointInNode(version, inTrunk, branchRoot, pointNode);
        }

        /// <summary>
        /// Creates point, which represents version of braratro Automation images between some versions of braratro Automation
        /// images (from which or to which doesn't metter, cause the one has option to proceed through the placed graph
        /// to the next version), or between branch root and commit to trunk root with appropriate upgrade rule (which
        /// is represented by Graph root instance as graph can contain only one trunk root node with rule version) or
        /// it is case where version chase started from lower version (than described in braratro images versions sequence)
        /// and one needs to check for rules which are on the link between root node and nearest version above start version.
        /// </summary>
        /// <param name="version"><see cref="BraratroVersion"/> object representing braratro Automation version with which version point is associated</param>
        /// <param name="inTrunk">
        ///     Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch
        ///     with <see cref="VersionPoint.branchRoot"/> (<c>False</c>)
        /// </param>
        /// <param name="branchRoot">
        ///     Upgrade rule version closest "from above" to current object and which has same publication branch
        ///     as version represented by current object
        /// </param>
        /// <param name="leftNode">
        ///     <see cref="VersionTreeNode"/> object representing braratro Automation version the given version is located after his
        ///     in braratro Automation images sequence (if any)
        /// </param>
        /// <param name="rightNode">
        ///     <see cref="VersionTreeNode"/> object representing braratro Automation version the given version is located before it
        ///     in braratro Automation images sequence (if any)
        /// </param>
        /// <returns>Created point</returns>
        internal static VersionPoint Create(BraratroVersion version, bool inTrunk, VersionTreeNode branchRoot,
            VersionTreeNode leftNode, VersionTreeNode rightNode)
        {
            // At most one neighbour may be null; the between-nodes point throws ArgumentException
            // if both are.
            return new VersionPointBetweenNodes(version, inTrunk, branchRoot, leftNode, rightNode);
        }

        /// <summary>
        /// Provides point in trunk which is used to make forking from it to given point in branch. Receives point in
        /// branch as an input and finds there branch node, therefore gets rule into it and gets version
        /// in which rule was presented
        /// </summary>
        /// <param name="pointInBranch">Point in branch (must be branch point, not trunk point)</param>
        /// <param name="trunkRoot">Trunk root node</param>
        /// <returns>Point in trunk for making forking from it to point in branch</returns>
        /// <exception cref="ArgumentNullException"><paramref name="pointInBranch"/> equals null</exception>
        /// <exception cref="ArgumentNullException"><paramref name="trunkRoot"/> equals null</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="pointInBranch"/> is trunk point</exception>
        internal static VersionPoint GetBranchPoint(VersionPoint pointInBranch, VersionTreeNode trunkRoot)
        {
            // The argument checks run in this order, so null arguments are reported before a trunk
            // point is.
            if (pointInBranch == null)
                throw new ArgumentNullException(nameof(pointInBranch));

            if (trunkRoot == null)
                throw new ArgumentNullException(nameof(trunkRoot));

            if (pointInBranch.InTrunk)
                throw new ArgumentOutOfRangeException(nameof(pointInBranch), "pointInBranch is trunk point");

            // This assumes the branch root has a Previous node; a branch root without one throws
            // NullReferenceException on the next line.
            var branchRootNode = pointInBranch.branchRoot.Previous;
            // The fork point is placed in trunk and takes trunkRoot as its root, so it compares as
            // being in the same branch as other trunk points.
            return new VersionPointInNode(branchRootNode.Version, true, trunkRoot, branchRootNode);
        }

        /// <summary>
        /// Provides branch node found in get branch point method
        /// </summary>
        /// <param name="pointInBranch">Point in branch (must be branch point, not trunk point)</param>
        /// <returns>Point in branch for point in trunk</returns>
        /// <exception cref="ArgumentNullException"><paramref name="pointInBranch"/> equals null</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="pointInBranch"/> is trunk point</exception>
        internal static VersionPoint GetPointBeforeBranchRoot(VersionPoint pointInBranch)
        {
            if (pointInBranch == null)
                throw new ArgumentNullException(nameof(pointInBranch));

            if (pointInBranch.InTrunk)
                throw new ArgumentOutOfRangeException(nameof(pointInBranch), "pointInBranch is trunk point");

            // This finds the same node as GetBranchPoint, but the point stays in the branch under
            // the original branch root.
            var branchRootNode = pointInBranch.branchRoot.Previous;
            // The point lies on the fork node yet has inTrunk false, so its NextNode goes to that
            // node's BranchRoot instead of the trunk successor.
            return new VersionPointInNode(branchRootNode.Version, false, pointInBranch.branchRoot, branchRootNode);
        }

        /// <summary>
        /// Checks if current <see cref="VersionPoint"/> is in same branch with other one
        /// </summary>
        /// <param name="point">Point to check</param>
        /// <returns>True if both points are in same branch</returns>
        /// <exception cref="ArgumentNullException"><paramref name="point"/> equals null</exception>
        internal bool InSameBranchWith(VersionPoint point)
        {
            if (point == null)
                throw new ArgumentNullException(nameof(point));

            // Branch identity is by reference to the shared root node, not by comparing versions.
            return ReferenceEquals(branchRoot, point.branchRoot);
        }

        /// <summary>
        /// <see cref="VersionPoint"/> derivative representing version which has upgrade rule (exactly version context
        /// where rules are defined (including possible duplication)
        /// </summary>
        private sealed class VersionPointInNode : VersionPoint
        {
            /// <summary>
            /// <see cref="VersionTreeNode"/> which represents version context on which current object is created
            /// </summary>
            private readonly VersionTreeNode pointNode;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="version"><see cref="BraratroVersion"/> object representing braratro Automation version with which version point is associated</param>
            /// <param name="inTrunk">
            ///     Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch
            ///     with <see cref="VersionPoint.branchRoot"/> (<c>False</c>)
            /// </param>
            /// <param name="branchRoot">
            ///     Upgrade rule version closest "from above" to current object and which has same publication branch
            ///     as version represented by current object
            /// </param>
            /// <param name="pointNode">
            ///     <see cref="VersionTreeNode"/> which represents version context on which point is created
            /// </param>
            /// <exception cref="ArgumentNullException"><paramref name="pointNode"/> equals null</exception>
            /// <exception cref="ArgumentNullException"><paramref name="branchRoot"/> equals null</exception>
            public VersionPointInNode(BraratroVersion version, bool inTrunk, VersionTreeNode branchRoot, VersionTreeNode pointNode)
                : base(version, inTrunk, branchRoot)
            {
                // An in-node point always has a node, so PointNode is never null for this type.
                if (pointNode == null)
                    throw new ArgumentNullException(nameof(pointNode));

                this.pointNode = pointNode;
            }

            /// <summary>
            /// True if it is point in node
            /// </summary>
            internal override bool InNode => true;

            /// <summary>
            /// <see cref="VersionTreeNode"/> which represents version context on which current object is created
            /// </summary>
            internal override VersionTreeNode PointNode => pointNode;

            /// <summary>
            /// Node which is located before node which represents version context on which current object is created
            /// </summary>
            internal override VersionTreeNode PreviousNode => pointNode.Previous;

            /// <summary>
            /// Node which is located after node which represents version context on which current object is created
            /// </summary>
            internal override VersionTreeNode NextNode
            {
                get
                {
                    // Trunk points and branch points sitting on a rule node move forward along
                    // their own line.
                    if (InTrunk || pointNode.IsRuleNode)
                        return pointNode.Next;

                    // version before first version of branch with upgrade rule
                    return pointNode.BranchRoot;
                }
            }
        }

        /// <summary>
        /// <see cref="VersionPoint"/> derivative representing version which has no upgrade rule (point between 
        /// adjunctive context versions)
        /// </summary>
        private sealed class VersionPointBetweenNodes : VersionPoint
        {
            /// <summary>
            /// Node which is located before current point (can equal null in case if point was created for version
            /// which precedes node located before root node
            /// </summary>
            private readonly VersionTreeNode previousNode;

            /// <summary>
            /// Node which is located after current point (can equal null in case if point was created for version
            /// which follows a node located after node, which represents starting version for comparing)
            /// </summary>
            private readonly VersionTreeNode nextNode;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="version"><see cref="BraratroVersion"/> object representing braratro Automation version with which version point is associated</param>
            /// <param name="inTrunk">
            ///     Flag determines if current point belongs to trunk (<c>True</c>) or belongs to same branch
            ///     with <see cref="VersionPoint.branchRoot"/> (<c>False</c>)
            /// </param>
            /// <param name="branchRoot">
            ///     Upgrade rule version closest "from above" to current object and which has same publication branch
            ///     as version represented by current object
            /// </param>
            /// <param name="previousNode">
            ///     Node which is located before current point (can equal null in case if point was created for version
            ///     which precedes node located before root node
            /// </param>
            /// <param name="nextNode">
            ///     Node which is located after current point (can equal null in case if point was created for version
            ///     which follows a node located after node, which represents starting version for comparing)
            /// </param>
            /// <exception cref="ArgumentNullException"><paramref name="branchRoot"/> equals null</exception>
            /// <exception cref="ArgumentException">Both <paramref name="previousNode"/> and <paramref name="nextNode"/> are null</exception>
            public VersionPointBetweenNodes(BraratroVersion version, bool inTrunk, VersionTreeNode branchRoot,
                VersionTreeNode previousNode, VersionTreeNode nextNode)
                : base(version, inTrunk, branchRoot)
            {
                // One neighbour may be missing at either end of the graph, but a point with no
                // neighbours could not be walked.
                if (previousNode == null && nextNode == null)
                    throw new ArgumentException("Both previousNode and nextNode cannot be null");

                this.previousNode = previousNode;
                this.nextNode = nextNode;
            }

            /// <summary>
            /// False as it is point between nodes (can never be in node)
            /// </summary>
            internal override bool InNode => false;

            /// <summary>
            /// Null as point is between nodes and is located in none of them
            /// </summary>
            internal override VersionTreeNode PointNode => null;

            /// <summary>
            /// Node which is located before current point
            /// </summary>
            internal override VersionTreeNode PreviousNode => previousNode;

            /// <summary>
            /// Node which is located after current point
            /// </summary>
            internal override VersionTreeNode NextNode => nextNode;
        }
    }
}
