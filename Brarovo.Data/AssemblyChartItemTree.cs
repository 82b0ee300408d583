/*
 * Wrapper holding the root node of an assembly chart item tree; unlike the nodes, it has no base
 * class and no id.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Дерево сборочных карт */
    [DataClass( "AssemblyChartItemTree" )]
    [PublicAPI]
    public class AssemblyChartItemTree
    {
        /** Корень дерева СК */
        AssemblyChartItemNode root;

        protected AssemblyChartItemTree()
        {
        }

        /// <summary>
        /// Stores the root as given, including null.
        /// </summary>
        public AssemblyChartItemTree( AssemblyChartItemNode root )
        {
            this.root = root;
        }

        /** <see cref="root"/> */
        public AssemblyChartItemNode Root
        {
            get { return root; }
            set { root = value; }
        }
    }
}
