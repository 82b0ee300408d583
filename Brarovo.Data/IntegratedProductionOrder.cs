/*
 * Mutable value object grouping an optional date, a nullable order blank id, a target department
 * and a consolidated status, with no rules tying the fields together.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("IntegratedProductionOrder")]
    public class IntegratedProductionOrder
    {
        private DateTime? date;
        /// <summary>
        /// Only a Guid is kept, not an object, so it can be null and nothing here resolves it or
        /// checks it against stored data.
        /// </summary>
        private Guid? orderBlankId;
        private DepartmentEntity departmentTo;
        private ConsolidatedOrderStatus status;

        protected IntegratedProductionOrder()
        {
        }

        public IntegratedProductionOrder(DateTime? date, Guid? orderBlankId, DepartmentEntity departmentTo, ConsolidatedOrderStatus status)
        {
            this.date = date;
            this.orderBlankId = orderBlankId;
            this.departmentTo = departmentTo;
            this.status = status;
        }

        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        public Guid? OrderBlankId
        {
            get { return orderBlankId; }
            set { orderBlankId = value; }
        }

        public DepartmentEntity DepartmentTo
        {
            get { return departmentTo; }
            set { departmentTo = value; }
        }

        public ConsolidatedOrderStatus Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
