/*
 * Records the closing of a personal session as a UserActionEvent, adding the opening time and a
 * role. All other values go to the base constructor unchanged.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PersonalSessionClosedEvent")]
    public class PersonalSessionClosedEvent : UserActionEvent
    {
        /// <summary>
        /// Nullable, and nothing here checks it against the event date.
        /// </summary>
        private DateTime? dateOpened;
        
        private Role role;

        protected PersonalSessionClosedEvent()
        {
        }

        public PersonalSessionClosedEvent(Guid id, DepartmentEntity department, DateTime date, UserActionEventType eventType,
            User user, Terminal terminal, CafeSessionProperties session,
            AuthData auth, string comment, DateTime? dateOpened,
            Role role)
            : base(id, department, date, eventType, user, terminal, session, auth, comment)
        {
            this.dateOpened = dateOpened;
            this.role = role;
        }

        /// <summary>
        /// Passes only id and date to the base, so dateOpened and role stay null until their
        /// properties are set.
        /// </summary>
        public PersonalSessionClosedEvent(Guid id, DateTime date)
            : base(id, date)
        {
        }
        
        public DateTime? DateOpened {
            get { return dateOpened; }
            set { dateOpened = value; }
        }

        public Role Role {
            get { return role; }
            set { role = value; }
        }
    }
}
