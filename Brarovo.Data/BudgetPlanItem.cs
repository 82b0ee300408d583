/*
 * A cached budget plan line. It refers to its plan by id and records the counter account,
 * department, conception, the plan, fact and last-year fact values, a period number and a value
 * type. All properties are plain get/set with no validation.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "BudgetPlanItem" )]
    public class BudgetPlanItem : CachedEntity {
        /// <summary>
        /// Links the item to its plan only by id, not by object reference, and may be null.
        /// </summary>
        private Guid? budgetPlanId;
        private BudgetPlanItemAccount counterAccount;
        private DepartmentEntity department;
        private Conception conception;
        private decimal? planValue;
        private decimal? factValue;
        private decimal? factValueLastYear;
        /// <summary>
        /// A plain int that no code here range-checks, so it reads 0 when built through the id-only
        /// constructor.
        /// </summary>
        private int periodInBudget;
        private BudgetPlanItemValueType valueType;
        
        protected BudgetPlanItem() {}
        
        /// <summary>
        /// Passes the id to CachedEntity and copies the other arguments unchanged. The three values
        /// are nullable, so a missing value stays null rather than 0.
        /// </summary>
        public BudgetPlanItem( Guid id, Guid? budgetPlanId, BudgetPlanItemAccount counterAccount, DepartmentEntity department, Conception conception, decimal? planValue, decimal? factValue, decimal? factValueLastYear, int periodInBudget, BudgetPlanItemValueType valueType ) : base( id )
        {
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
        
        /// <summary>
        /// Sets only the id. References and values stay null, PeriodInBudget is 0 and ValueType
        /// keeps its default.
        /// </summary>
        public BudgetPlanItem( Guid id ) : base( id ) {}

        public Guid? BudgetPlanId
        {
            get { return budgetPlanId; }
            set { budgetPlanId = value; }
        }

        public BudgetPlanItemAccount CounterAccount
        {
            get { return counterAccount; }
            set { counterAccount = value; }
        }
        
        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }
        
        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }
        
        public decimal? PlanValue
        {
            get { return planValue; }
            set { planValue = value; }
        }
    
        public decimal? FactValue
        {
            get { return factValue; }
            set { factValue = value; }
        }
        
        public decimal? FactValueLastYear
        {
            get { return factValueLastYear; }
            set { factValueLastYear = value; }
        }
        
        public int PeriodInBudget
        {
            get { return periodInBudget; }
            set { periodInBudget = value; }
        }
        
        public BudgetPlanItemValueType ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }
    }
}
