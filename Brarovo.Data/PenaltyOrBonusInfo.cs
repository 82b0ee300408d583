/*
 * Carries a single penalty or bonus entry as a flat set of values: the transaction id, business
 * date, employee, type, amount, and the records of its creation and cancellation. The public
 * constructor takes every value at once. Each property reads or replaces one field without
 * validation. PenaltyOrBonusInfoExtended builds on this class by adding a department.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonusInfo")]
    public class PenaltyOrBonusInfo
    {
        private Guid? transactionId;
        private DateInfo bizDate;
        private User employee;
        private PenaltyOrBonusType type;
        private decimal? sum;
        private OperationInfoCommented createdInfo;
        /// <summary>
        /// Stored as given, possibly null; the class itself draws nothing from whether it is set.
        /// </summary>
        private OperationInfoCommented cancelInfo;

        /// <summary>
        /// Protected, so outside code creates instances through the full constructor or through a
        /// subclass.
        /// </summary>
        protected PenaltyOrBonusInfo()
        {
        }

        public PenaltyOrBonusInfo(Guid? transactionId, DateInfo bizDate, User employee,
            PenaltyOrBonusType type, decimal? sum, OperationInfoCommented createdInfo,
            OperationInfoCommented cancelInfo)
        {
            this.transactionId = transactionId;
            this.bizDate = bizDate;
            this.employee = employee;
            this.type = type;
            this.sum = sum;
            this.createdInfo = createdInfo;
            this.cancelInfo = cancelInfo;
        }

        
        public Guid? TransactionId {
            get { return transactionId; }
            set { transactionId = value; }
        }
        
        public DateInfo BizDate {
            get { return bizDate; }
            set { bizDate = value; }
        }
        
        public User Employee {
            get { return employee; }
            set { employee = value; }
        }
        
        public PenaltyOrBonusType Type {
            get { return type; }
            set { type = value; }
        }
        
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }
        
        public OperationInfoCommented CreatedInfo {
            get { return createdInfo; }
            set { createdInfo = value; }
        }
        
        public OperationInfoCommented CancelInfo {
            get { return cancelInfo; }
            set { cancelInfo = value; }
        }
    }
}
