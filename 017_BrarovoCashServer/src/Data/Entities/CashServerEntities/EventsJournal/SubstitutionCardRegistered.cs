/*
 * Journal event for a substitution card registration, built from a UserEvent. CommonEvent fills
 * the common fields and a new Guid, then the constructor copies eight more attributes into
 * readonly fields. DisplayName turns the EventType constant into the localization key
 * "EventType_substitutionCardRegistered". The private parameterless constructor in the Linq2db
 * region is for ORM materialization.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    public sealed class SubstitutionCardRegistered : CommonEvent, IManagingEmployees
    {
        public const string EventType = "substitutionCardRegistered";

        private readonly Guid? auth;
        private readonly Guid? employee;
        private readonly string roleName;
        private readonly string cardNumber;
        private readonly string reason;
        /// <summary>
        /// date is a separate attribute from the inherited DateTime, which CommonEvent takes from
        /// userEvent.Date; no code here compares or reconciles the two.
        /// </summary>
        private readonly DateTime? date;
        private readonly string name;
        private readonly string userName;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public Guid? Auth { get { return auth; } }
        public Guid? Employee { get { return employee; } }
        public string RoleName { get { return roleName; } }
        public string CardNumber { get { return cardNumber; } }
        public string Reason { get { return reason; } }
        public DateTime? Date { get { return date; } }
        public string Name { get { return name; } }
        public string UserName { get { return userName; } }

        /// <summary>
        /// All eight values are read with string keys equal to the field names, and string fields
        /// are stored as text without validation.
        /// </summary>
        public SubstitutionCardRegistered(UserEvent userEvent) : base(userEvent)
        {
            auth = userEvent.GetAttributeGuid("auth");
            employee = userEvent.GetAttributeGuid("employee");
            roleName = userEvent.GetAttributeString("roleName");
            cardNumber = userEvent.GetAttributeString("cardNumber");
            reason = userEvent.GetAttributeString("reason");
            date = userEvent.GetAttributeDateTime("date");
            name = userEvent.GetAttributeString("name");
            userName = userEvent.GetAttributeString("userName");
        }

        #region For Linq2db

        // NOTE used for materializing the entity by ORM
        private SubstitutionCardRegistered()
        {
        }

        #endregion
    }
}
