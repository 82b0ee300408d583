/*
 * Carries one transaction of a closed cash session as a plain mutable record. The full constructor
 * copies each of its fifteen arguments into the matching field, and every property reads or writes
 * that field without checks. The class has no base class, so its identifier is a nullable field of
 * its own rather than an inherited one, and a null id is a valid state.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data {

    [DataClass("ClosedSessionTransactionInfo")]
    public class ClosedSessionTransactionInfo{
    	
    	private Guid? id;
    	
        private DateTime? date;
        
        private DateTime? creationDate;
        
        private ClosedSessionTransactionGroup group;
        
        private Account account;
        
        private User counteragent;
        
        private PaymentType paymentType;
        
        private TransactionType type;
        
        private decimal? sum;
        
        private String comment;
        
        private AuthData auth;
        
        private Guid? causeEventId;
        
        private User cashier;
        
        private DepartmentEntity department;
        
        private CashFlowCategory cashFlowCategory;
        
        /// <summary>
        /// Protected and empty, so every field starts null. Code outside the class hierarchy has to
        /// use the full constructor.
        /// </summary>
        protected ClosedSessionTransactionInfo() {
        	
    	}
    
        /// <summary>
        /// No argument is checked. A null reference or nullable value is stored as is and later
        /// returned unchanged by its property, so readers must handle unset values themselves.
        /// </summary>
        public ClosedSessionTransactionInfo(Guid? id, DateTime? date, DateTime? creationDate,
                ClosedSessionTransactionGroup group, Account account, User counteragent,
                PaymentType paymentType, TransactionType type, decimal? sum,
                String comment, AuthData auth, Guid? causeEventId, User cashier,
                DepartmentEntity department, CashFlowCategory cashFlowCategory) {
            // A null id is allowed here, so the record can exist before it is identified. Nothing
            // in this class generates an id.
            this.id = id;
            this.date = date;
            this.creationDate = creationDate;
            this.group = group;
            this.account = account;
            this.counteragent = counteragent;
            this.paymentType = paymentType;
            this.type = type;
            // The sum stays nullable, which keeps "not known" distinct from zero. Callers must
            // test HasValue before doing arithmetic on it.
            this.sum = sum;
            this.comment = comment;
            this.auth = auth;
            this.causeEventId = causeEventId;
            this.cashier = cashier;
            this.department = department;
            this.cashFlowCategory = cashFlowCategory;
        }
        
        /// <summary>
        /// Plain read and write with no identity logic, so changing Id after the record is shared
        /// changes it for every holder of this object.
        /// </summary>
        public Guid? Id {
        	get { return id; }
        	set { id = value; }
        }
        
        public DateTime? Date {
        	get { return date; }
        	set { date = value; }
        }
        
        public DateTime? CreationDate {
        	get { return creationDate; }
        	set { creationDate = value; }
        }
        
        public ClosedSessionTransactionGroup Group {
        	get { return group; }
        	set { group = value; }
        }
        
        public Account Account {
        	get { return account; }
        	set { account = value; }
        }
        
        public User Counteragent {
        	get { return counteragent; }
        	set { counteragent = value; }
        }
        
        public PaymentType PaymentType {
        	get { return paymentType; }
        	set { paymentType = value; }
        }
        
        public TransactionType Type {
        	get { return type; }
        	set { type = value; }
        }
        
        /// <summary>
        /// Returns null when no sum was supplied, never a default of zero.
        /// </summary>
        public decimal? Sum {
        	get { return sum; }
        	set { sum = value; }
        }
        
        public String Comment {
        	get { return comment; }
        	set { comment = value; }
        }
        
        public AuthData Auth {
        	get { return auth; }
        	set { auth = value; }
        }
        
        /// <summary>
        /// Only holds an event id. It does not resolve or validate the event it refers to.
        /// </summary>
        public Guid? CauseEventId {
        	get { return causeEventId; }
        	set { causeEventId = value; }
        }
        
        public User Cashier {
        	get { return cashier; }
        	set { cashier = value; }
        }
        
        public DepartmentEntity Department {
        	get { return department; }
        	set { department = value; }
        }
        
        public CashFlowCategory CashFlowCategory {
        	get { return cashFlowCategory; }
        	set { cashFlowCategory = value; }
        }
    }
}
