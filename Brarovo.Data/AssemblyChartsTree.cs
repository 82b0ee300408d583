/*
 * Wrapper holding the root node of a tree of editable assembly charts; it has no id and stores the
 * root as given.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Дерево редактируемых сборочных карт */
    [DataClass( "AssemblyChartsTree" )]
    [PublicAPI]
    public class AssemblyChartsTree
    {
        AssemblyChartNode root;

        protected AssemblyChartsTree()
        {
        }

        public AssemblyChartsTree( AssemblyChartNode root )
        {
            this.root = root;
        }

        /** <see cref="root"/> */
        public AssemblyChartNode Root
        {
            get { return root; }
            set { root = value; }
        }
    }
}
