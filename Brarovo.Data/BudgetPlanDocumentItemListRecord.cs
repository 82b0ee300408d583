/*
 * A record form of a budget plan item. It has the same fields as BudgetPlanItem, but its id is
 * nullable, it does not derive from CachedEntity, and the counter account is held as
 * ByValue<BudgetPlanItemAccount> rather than as the account itself. Every property is a plain
 * get/set with no validation.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("BudgetPlanDocumentItemListRecord")]
    public class BudgetPlanDocumentItemListRecord
    {

        private Guid? id;
        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }
        
        private Guid? budgetPlanId;
        public Guid? BudgetPlanId
        {
            get { return budgetPlanId; }
            set { budgetPlanId = value; }
        }

        /// <summary>
        /// Typed as ByValue&lt;BudgetPlanItemAccount&gt;, unlike BudgetPlanItem.CounterAccount.
        /// Code copying between the two types has to convert this value.
        /// </summary>
        private ByValue<BudgetPlanItemAccount> counterAccount;
        public ByValue<BudgetPlanItemAccount> CounterAccount
        {
            get { return counterAccount; }
            set { counterAccount = value; }
        }
        
        private DepartmentEntity department;
        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }
        
        private Conception conception;
        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }
        
        private decimal? planValue;
        public decimal? PlanValue
        {
            get { return planValue; }
            set { planValue = value; }
        }
    
        private decimal? factValue;
        public decimal? FactValue
        {
            get { return factValue; }
            set { factValue = value; }
        }
        
        private decimal? factValueLastYear;
        public decimal? FactValueLastYear
        {
            get { return factValueLastYear; }
            set { factValueLastYear = value; }
        }
        
        /// <summary>
        /// A plain int, so it reads 0 when unset, unlike the nullable amounts above.
        /// </summary>
        private int periodInBudget;
        public int PeriodInBudget
        {
            get { return periodInBudget; }
            set { periodInBudget = value; }
        }
        
        /// <summary>
        /// Not nullable, so an unset record reads the type's default value.
        /// </summary>
        private BudgetPlanItemValueType valueType;
        public BudgetPlanItemValueType ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        /// <summary>
        /// Public, unlike BudgetPlanItem's protected constructor, so an empty record can be created
        /// and filled property by property.
        /// </summary>
        public BudgetPlanDocumentItemListRecord() {}

        /// <summary>
        /// Copies each argument unchanged, with no null or range checks. The order matches
        /// BudgetPlanItem's constructor after its id.
        /// </summary>
        public BudgetPlanDocumentItemListRecord( Guid? id, Guid? budgetPlanId, ByValue<BudgetPlanItemAccount> counterAccount, DepartmentEntity department, Conception conception, decimal? planValue, decimal? factValue, decimal? factValueLastYear, int periodInBudget, BudgetPlanItemValueType valueType )
        {   
            this.id = id;
            this.budgetPlanId = budgetPlanId;
            this.counterAccount = counterAccount;
            this.department = department;
            this.conception = conception;
            this.planValue = planValue;
            this.factValue = factValue;
            this.factValueLastYear = factValueLastYear;
            this.periodInBudget = periodInBudget;
            this.valueType = valueType;
        }
    }
}
