/*
 * User action event for a penalty or bonus given to an employee. The full constructor forwards the
 * shared event data to UserActionEvent and stores the sum, the employee and the
 * PenaltyOrBonusType. The two-argument constructor sets only the id and date.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonusEvent"), PublicAPI]
    public class PenaltyOrBonusEvent : UserActionEvent
    {
        /// <summary>
        /// Nullable and unchecked, so null, zero and negative sums are stored as given; nothing
        /// here ties the sign to penaltyOrBonusType.
        /// </summary>
        private decimal? sum;

        private User employee;

        private PenaltyOrBonusType penaltyOrBonusType;

        protected PenaltyOrBonusEvent()
        {
        }

        public PenaltyOrBonusEvent(Guid id, DepartmentEntity department, DateTime date, UserActionEventType eventType,
            User user, Terminal terminal, CafeSessionProperties session, AuthData auth, string comment, decimal? sum,
            User employee, PenaltyOrBonusType penaltyOrBonusType) : base(id, department, date, eventType, user, terminal,
            session, auth, comment)
        {
            this.sum = sum;
            this.employee = employee;
            this.penaltyOrBonusType = penaltyOrBonusType;
        }

        public PenaltyOrBonusEvent(Guid id, DateTime date) : base(id, date)
        {
        }

        public decimal? Sum
        {
            get => this.sum;
            set => this.sum = value;
        }

        public User Employee
        {
            get => this.employee;
            set => this.employee = value;
        }

        public PenaltyOrBonusType PenaltyOrBonusType
        {
            get => this.penaltyOrBonusType;
            set => this.penaltyOrBonusType = value;
        }
    }
}
