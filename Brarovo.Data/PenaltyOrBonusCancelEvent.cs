/*
 * User action event about a penalty or bonus created earlier. Besides the shared event data passed
 * to UserActionEvent, it keeps the original creation info and comment, the penalty-or-bonus type,
 * the employee and the sum. The event's own comment goes to the base, while createdComment is kept
 * separately here.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonusCancelEvent"), PublicAPI]
    public class PenaltyOrBonusCancelEvent : UserActionEvent
    {
        private OperationInfo createdInfo;

        private PenaltyOrBonusType penaltyOrBonusType;

        private User employee;

        /// <summary>
        /// Kept apart from the comment passed to the base constructor; both can be set at once.
        /// </summary>
        private string createdComment;

        private decimal? sum;

        protected PenaltyOrBonusCancelEvent()
        {
        }

        /// <summary>
        /// Forwards the first nine arguments to the base and stores the remaining five here in
        /// parameter order.
        /// </summary>
        public PenaltyOrBonusCancelEvent(Guid id, DepartmentEntity department, DateTime date,
            UserActionEventType eventType, User user, Terminal terminal, CafeSessionProperties session,
            AuthData auth, string comment, OperationInfo createdInfo, PenaltyOrBonusType penaltyOrBonusType,
            User employee, string createdComment, decimal? sum) : base(id, department, date, eventType, user, terminal,
            session, auth, comment)
        {
            this.createdInfo = createdInfo;
            this.penaltyOrBonusType = penaltyOrBonusType;
            this.employee = employee;
            this.createdComment = createdComment;
            this.sum = sum;
        }

        /// <summary>
        /// Leaves every field declared here at its default.
        /// </summary>
        public PenaltyOrBonusCancelEvent(Guid id, DateTime date) : base(id, date)
        {
        }

        public OperationInfo CreatedInfo
        {
            get => this.createdInfo;
            set => this.createdInfo = value;
        }

        public PenaltyOrBonusType PenaltyOrBonusType
        {
            get => this.penaltyOrBonusType;
            set => this.penaltyOrBonusType = value;
        }

        public User Employee
        {
            get => this.employee;
            set => this.employee = value;
        }

        public string CreatedComment
        {
            get => this.createdComment;
            set => this.createdComment = value;
        }

        public decimal? Sum
        {
            get => this.sum;
            set => this.sum = value;
        }
    }
}
