/*
 * A budget plan account with a localizable name, marked as a root entity. It may link to an
 * Account and an optional synthetic id, and it carries an item type and a use-in-budget flag. The
 * short constructor sets only the id and name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "BudgetPlanItemAccount" ),RootEntity]
    public class BudgetPlanItemAccount : LocalizableNamePersistedEntity
    {
        private Account account;
        private Guid? syntheticId;
        
        /// <summary>
        /// Starts true, so the flag reads true unless a caller sets it to false. Neither
        /// constructor takes it.
        /// </summary>
        [HasDefaultValue]
        private bool useInBudget = true;
        
        private BudgetPlanNodeType itemType;
        
        protected BudgetPlanItemAccount() {}
        
        public BudgetPlanItemAccount( Guid id, LocalizableValue name, Account account, Guid? syntheticId, BudgetPlanNodeType itemType ) : base( id, name )
        {
            this.account = account;
            this.syntheticId = syntheticId;
            this.itemType = itemType;
        }
        
        /// <summary>
        /// Leaves Account and SyntheticId null and ItemType at its default, while UseInBudget stays
        /// true.
        /// </summary>
        public BudgetPlanItemAccount( Guid id, LocalizableValue name ) : base( id, name ) {}

        public Account Account
        {
            get { return account; }
            set { account = value; }
        }
        
        public Guid? SyntheticId
        {
            get { return syntheticId; }
            set { syntheticId = value; }
        }
        
        public bool UseInBudget
        {
            get { return useInBudget; }
            set { useInBudget = value; }
        }
        
        public BudgetPlanNodeType ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }
    }
}
