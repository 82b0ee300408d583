/*
 * Define timestamped event records tied to a department. The abstract base holds the department
 * and date. UserActionEvent adds the actor, the terminal, the session, the authentication data and
 * an optional comment. Both pass the id up to the persisted entity base, and each field can also
 * be changed later through its property.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Values;
using System;

namespace Brarovo.Data
{
    [DataClass(nameof(BrarovoEvent))]
    public abstract class BrarovoEvent : SimpleDepartmentableEntity
    {
        private DepartmentEntity department;
        private DateTime date;

        /// <summary>
        /// Leaves department null and date at DateTime.MinValue until the properties are assigned.
        /// </summary>
        protected BrarovoEvent()
        {
        }

        protected BrarovoEvent(Guid id, DepartmentEntity department, DateTime date) : base(id)
        {
            this.department = department;
            this.date = date;
        }

        /// <summary>
        /// Leaves department null until Department is assigned.
        /// </summary>
        protected BrarovoEvent(Guid id, DateTime date) : base(id)
        {
            this.date = date;
        }

        public DepartmentEntity Department
        {
            get => department;

            set => department = value;
        }

        public DateTime Date
        {
            get => date;

            set => date = value;
        }
    }

    [DataClass(nameof(UserActionEvent))]
    public class UserActionEvent : BrarovoEvent
    {
        private UserActionEventType eventType;
        private User user;
        private Terminal terminal;
        private CafeSessionProperties session;
        private AuthData auth;
        private string comment;

        protected UserActionEvent()
        {
        }

        public UserActionEvent(Guid id, DepartmentEntity department, DateTime date, UserActionEventType eventType, User user, Terminal terminal, CafeSessionProperties session, AuthData auth, string comment) :
        base(id, department, date)
        {
            this.eventType = eventType;
            this.user = user;
            this.terminal = terminal;
            this.session = session;
            this.auth = auth;
            this.comment = comment;
        }

        /// <summary>
        /// Sets only the id and date. Event type, user, terminal, session, auth data and comment
        /// stay at their defaults until set through the properties.
        /// </summary>
        public UserActionEvent(Guid id, DateTime date) : base(id, date)
        {
        }

        public UserActionEventType EventType
        {
            get => eventType;

            set => eventType = value;
        }

        public User User
        {
            get => user;

            set => user = value;
        }

        public Terminal Terminal
        {
            get => terminal;

            set => terminal = value;
        }

        public CafeSessionProperties Session
        {
            get => session;

            set => session = value;
        }

        public AuthData Auth
        {
            get => auth;

            set => auth = value;
        }

        public string Comment
        {
            get => comment;

            set => comment = value;
        }
    }
}
