/*
 * Node of a tree of assembly chart items, holding a product, the chart items that belong to it, a
 * link to its parent node and a list of child nodes. Both lists are created once and are only
 * modified in place. Parent and child links are independent: adding to Nodes does not set the
 * child's ParentNode, so callers maintain both directions.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Узел дерева сборочных карт */
    [DataClass( "AssemblyChartItemNode" )]
    [PublicAPI]
    public class AssemblyChartItemNode : Entity
    {
        /** Продукт */
        Product nodeProduct;

        /**
         * Вложенные элементы СК
         */
        [NotNullField]
        [HasDefaultValue]
        readonly List<AssemblyChartItem> nodeItems = new List<AssemblyChartItem>();

        /** Родительский узел */
        AssemblyChartItemNode parentNode;

        /**
         * Производные узлы
         */
        [NotNullField]
        [HasDefaultValue]
        readonly List<AssemblyChartItemNode> nodes = new List<AssemblyChartItemNode>();

        protected AssemblyChartItemNode()
        {
        }

        public AssemblyChartItemNode( Guid id, Product nodeProduct )
            : base( id )
        {
            this.nodeProduct = nodeProduct;
        }

        /// <summary>
        /// Leaves nodeProduct null.
        /// </summary>
        public AssemblyChartItemNode( Guid id )
            : base( id )
        {
        }

        /** <see cref="nodeProduct"/> */
        public Product NodeProduct
        {
            get { return nodeProduct; }
            set { nodeProduct = value; }
        }

        /** <see cref="nodeItems"/> */
        public List<AssemblyChartItem> NodeItems
        {
            get { return nodeItems; }
        }

        /** <see cref="parentNode"/> */
        public AssemblyChartItemNode ParentNode
        {
            get { return parentNode; }
            // Accepts null. Nothing checks that the assigned parent lists this node in its Nodes.
            set { parentNode = value; }
        }

        /** <see cref="nodes"/> */
        public List<AssemblyChartItemNode> Nodes
        {
            get { return nodes; }
        }
    }
}
