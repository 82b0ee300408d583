/*
 * Holds a budget plan account hierarchy. It is a root node plus a dictionary that maps each node
 * to its list of nodes. The constructor sets only the root, and the dictionary is assigned later.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "BudgetPlanAccountHierarchy" )]
    public class BudgetPlanAccountHierarchy {
        /// <summary>
        /// Keys compare by reference, because BudgetPlanAccountHierarchyNode does not override
        /// Equals or GetHashCode. Two nodes with the same name and account id are two separate
        /// keys.
        /// </summary>
        private Dictionary<BudgetPlanAccountHierarchyNode,List<BudgetPlanAccountHierarchyNode>> result;
        public Dictionary<BudgetPlanAccountHierarchyNode,List<BudgetPlanAccountHierarchyNode>> Result {
            get { return result; }
            set { result = value; }
        }
        private BudgetPlanAccountHierarchyNode rootNode;
        public BudgetPlanAccountHierarchyNode RootNode {
            get { return rootNode; }
            set { rootNode = value; }
        }

        protected BudgetPlanAccountHierarchy() {}
        
        /// <summary>
        /// Result stays null until assigned.
        /// </summary>
        public BudgetPlanAccountHierarchy( BudgetPlanAccountHierarchyNode rootNode ) {
            this.rootNode = rootNode;
        }
    }
}
