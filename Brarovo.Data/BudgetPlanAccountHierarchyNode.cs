/*
 * One node of a budget plan account hierarchy. It has a name, an optional account id, a node type
 * and a negate flag. All of these are stored as given, with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "BudgetPlanAccountHierarchyNode" )]
    public class BudgetPlanAccountHierarchyNode
    {
        private string name;
    
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        /// <summary>
        /// Nullable, so a node need not refer to an account.
        /// </summary>
        private Guid? budgetPlanAccountId;
    
        public Guid? BudgetPlanAccountId
        {
            get { return budgetPlanAccountId; }
            set { budgetPlanAccountId = value; }
        }
        
        private BudgetPlanNodeType type;
        
        public BudgetPlanNodeType Type
        {
            get { return type; }
            set { type = value; }
        }
    
        /// <summary>
        /// Only stored here. Nothing in this class applies it to any value.
        /// </summary>
        private bool negate;
        public Boolean Negate
        {
            get { return negate; }
            set { negate = value; }
        }
        
        protected BudgetPlanAccountHierarchyNode() {}
        
        public BudgetPlanAccountHierarchyNode( string name, Guid? budgetPlanAccountId, BudgetPlanNodeType type, bool negate )
        {   
            this.name = name;
            this.budgetPlanAccountId = budgetPlanAccountId;
            this.type = type;
            this.negate = negate;
        }
    }
}
