/*
 * Extends PenaltyOrBonusInfo with the department the entry belongs to, passing the other seven
 * values unchanged to the base constructor.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonusInfoExtended")]
    public class PenaltyOrBonusInfoExtended : PenaltyOrBonusInfo
    {
        /// <summary>
        /// Has no NotNull mark and no check in the setter, so null is accepted, unlike
        /// Payroll.Department.
        /// </summary>
        private DepartmentEntity department;

        /// <summary>
        /// Leaves all inherited fields and the department at their defaults.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public PenaltyOrBonusInfoExtended()
        {
        }

        public PenaltyOrBonusInfoExtended(Guid? transactionId, DateInfo bizDate, User employee,
            PenaltyOrBonusType type, decimal? sum, OperationInfoCommented createdInfo, 
            OperationInfoCommented cancelInfo, DepartmentEntity department)
            :base(transactionId, bizDate, employee, type, sum, createdInfo, cancelInfo)
        {
            this.department = department;
        }

        
        public DepartmentEntity Department {
            get { return department; }
            set { department = value; }
        }
    }
}
