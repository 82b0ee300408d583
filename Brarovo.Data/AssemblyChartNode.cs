/*
 * Node of a tree of editable assembly charts, pairing one chart with its nested chart nodes. There
 * is no parent link, so the tree can only be walked from the root down.
 */
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Узел дерева сборочных карт, которые можно редактировать */
    [DataClass( "AssemblyChartNode" )]
    [PublicAPI]
    public class AssemblyChartNode
    {
        AssemblyChart chart;

        [NotNullField]
        [HasDefaultValue]
        readonly List<AssemblyChartNode> nodes = new List<AssemblyChartNode>();

        /// <summary>
        /// Leaves chart null; the child list is still created by its initializer.
        /// </summary>
        protected AssemblyChartNode()
        {
        }

        public AssemblyChartNode( AssemblyChart chart )
        {
            this.chart = chart;
        }

        /** <see cref="chart"/> */
        public AssemblyChart Chart
        {
            get { return chart; }
            set { chart = value; }
        }

        /**
        * Вложенные карты
        */
        public List<AssemblyChartNode> Nodes
        {
            get { return nodes; }
        }
    }
}
