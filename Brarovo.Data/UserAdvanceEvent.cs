/*
 * Records a user action event about an advance, adding an employee, an account, a transaction date
 * and a sum to the values that UserActionEvent receives. The long constructor passes its first
 * nine arguments to the base and keeps the last four. The short constructor passes only the id and
 * date.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("UserAdvanceEvent")]
    public class UserAdvanceEvent : UserActionEvent
    {
        private User employee;

        private Account account;

        /// <summary>
        /// Separate from the event date passed to the base. The two are stored independently and
        /// never compared here.
        /// </summary>
        private DateTime? transactionDate;

        private decimal? sum;

        protected UserAdvanceEvent()
        {
        }

        public UserAdvanceEvent(Guid id, DepartmentEntity department, DateTime date, UserActionEventType eventType,
            User user, Terminal terminal, CafeSessionProperties session,
            AuthData auth, string comment, User employee, Account account, DateTime? transactionDate,
            decimal? sum)
            : base(id, department, date, eventType, user, terminal, session, auth, comment)
        {
            this.employee = employee;
            this.account = account;
            this.transactionDate = transactionDate;
            this.sum = sum;
        }

        /// <summary>
        /// Leaves employee, account, transactionDate and sum null.
        /// </summary>
        public UserAdvanceEvent(Guid id, DateTime date)
            : base(id, date)
        {
        }

        public User Employee {
            get { return employee; }
            set { employee = value; }
        }

        public Account Account {
            get { return account; }
            set { account = value; }
        }

        public DateTime? TransactionDate {
            get { return transactionDate; }
            set { transactionDate = value; }
        }
        
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }
    }
}
