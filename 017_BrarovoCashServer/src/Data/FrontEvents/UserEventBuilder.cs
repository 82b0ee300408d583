/*
 * Assembles one UserEvent with typed, uniquely named attributes and then hands it to three server
 * services. The constructor creates the event with a new id and a date. Each SetAttribute overload
 * checks the name, wraps the value in a UserEventAttribute whose Type text says how to read it,
 * stamps it with an id built from the event's date, id and attribute name, and records the name.
 * SaveEvent must come last. It fills in the user, terminal and session attributes the caller did
 * not set, then queues the event for update, checks it for problem operations and notifies API
 * extensions.
 */
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.FrontEvents
{
    /// <summary>
    /// UserEvent builder for event with attributes
    /// </summary>
    public sealed class UserEventBuilder : IUserEventBuilder
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<UserEventBuilder>();

        /// <summary>
        /// Longer string values are cut to their first 2000 characters, so a 2500-character value
        /// is stored as 2000.
        /// </summary>
        private const int MaxStringLength = 2000;
        /// <summary>
        /// Names recorded here are compared with the default case-sensitive comparer, so 'User' and
        /// 'user' count as different attributes.
        /// </summary>
        private readonly HashSet<string> usedAttributeNames = new HashSet<string>();
        private readonly UserEvent @event;

        /// <summary>
        /// Get an instance of the builder for new event 
        /// </summary>
        /// <param name="eventType">Type of the event to create</param>
        /// <param name="date">Date of the event. Now if not specified</param>
        public UserEventBuilder(string eventType, DateTime? date = null)
        {
            if (eventType == null)
                throw new ArgumentNullException(nameof(eventType));

            // Without a date the event is stamped with local time, not UTC.
            @event = new UserEvent(Guid.NewGuid(), null, date ?? DateTime.Now, eventType);
        }

        /// <summary>
        /// these default attributes must be set if they were not set already
        /// </summary>
        private void SetDefaultAttributesIfRequired()
        {
            // With no active session, no user attribute is added at all.
            if (!usedAttributeNames.Contains("user"))
            {
                IUserSession session = ServiceFactory.Instance.CurrentUser.ActiveSession;
                if (session != null)
                {
                    Log.Info("The default user '" + session.User.Name + "' was taken for the event '" + @event.EventType + "'");
                    // The cast picks the entity overload, which stores the user's id with its
                    // runtime class name as Type.
                    SetAttribute("user", (IRootEntity)session.User);
                }
            }

            if (!usedAttributeNames.Contains("terminal"))
                SetAttribute("terminal", (IRootEntity)ServiceFactory.Instance.LocalDevices.LocalTerminal);

            if (!usedAttributeNames.Contains("session"))
            {
                // The cafe session number is stored as a Decimal attribute; if the default cash
                // register has no session, the attribute is omitted.
                ICafeSession cafeSession = ServiceFactory.Instance.CafeSessions[ServiceFactory.Instance.LocalDevices.DefaultCashRegister];
                if (cafeSession != null)
                    SetAttribute("session", (decimal)cafeSession.Number);
            }
        }

        #region IUserEventBuilder

        public IUserEventBuilder SetAttribute(string name, string value)
        {
            VerifyNewAttributeName(name);

            // A null string adds nothing and leaves the name unrecorded. The same name can still
            // be set later, and for 'user', 'terminal' or 'session' SaveEvent will still fill in
            // the default.
            if (value != null)
            {
                var attribute = new UserEventAttribute
                {
                    Type = "String",
                    ValueString = value.Length > MaxStringLength ? value.Substring(0, MaxStringLength) : value
                };
                AddAttributeToEvent(name, attribute);
            }
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, decimal value)
        {
            VerifyNewAttributeName(name);

            var attribute = new UserEventAttribute
            {
                Type = "Decimal",
                ValueNumber = value
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, Guid value)
        {
            VerifyNewAttributeName(name);

            var attribute = new UserEventAttribute
            {
                Type = "Guid",
                ValueGuid = value
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, bool value)
        {
            VerifyNewAttributeName(name);

            // Booleans are kept as numbers: true becomes 1, false becomes 0.
            var attribute = new UserEventAttribute
            {
                Type = "Boolean",
                ValueNumber = value ? 1 : 0
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, bool? value)
        {
            VerifyNewAttributeName(name);

            // Unlike a null string, a null bool? still adds an attribute, with a null number, and
            // uses up the name; the DateTime? overload does the same.
            var attribute = new UserEventAttribute
            {
                Type = "Boolean",
                ValueNumber = value == null ? (decimal?)null : value.Value ? 1 : 0
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, DateTime value)
        {
            VerifyNewAttributeName(name);

            var attribute = new UserEventAttribute
            {
                Type = "DateTime",
                ValueDate = value
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, DateTime? value)
        {
            VerifyNewAttributeName(name);

            var attribute = new UserEventAttribute
            {
                Type = "DateTime",
                ValueDate = value
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, IRootEntity rootEntity)
        {
            // All three public entity overloads cast to IEntity so that they meet in the private
            // overload below.
            SetAttribute(name, (IEntity)rootEntity);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, ICommonEntityData commonEntity)
        {
            SetAttribute(name, (IEntity)commonEntity);
            return this;
        }

        public IUserEventBuilder SetAttribute(string name, User user)
        {
            SetAttribute(name, (IEntity)user);
            return this;
        }

        private void SetAttribute(string name, IEntity entity)
        {
            VerifyNewAttributeName(name);

            // Type holds the runtime class name, so two entities of one interface can be recorded
            // under different types; a null entity is skipped like a null string.
            if (entity != null)
            {
                var attribute = new UserEventAttribute
                {
                    Type = entity.GetType().Name,
                    ValueGuid = entity.Id
                };
                AddAttributeToEvent(name, attribute);
            }
        }

        /// <summary>
        /// throws exception if attribute name is wrong
        /// </summary>
        private void VerifyNewAttributeName(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // These checks run before any attribute is built, so a rejected call leaves the event
            // unchanged.
            if (usedAttributeNames.Contains(name))
                throw new ArgumentException("Attribute '" + name + "' already has been set.", nameof(name));
        }

        /// <summary>
        ///  add an attrtibute to the current event and remember the name of this attribute
        /// </summary>
        private void AddAttributeToEvent(string attributeName, UserEventAttribute attribute)
        {
            // Because names are unique within the builder, the date, event id and name triple is
            // unique among this event's attributes.
            attribute.Id = new UserEventAttributeId(@event.Date, @event.Id, attributeName);
            @event.Attributes.Add(attribute);

            usedAttributeNames.Add(attributeName);
        }

        public void SaveEvent()
        {
            // Defaults go in first so that the queued event already carries them. Calling
            // SaveEvent again would not repeat them, since their names are recorded, but it would
            // queue the event again.
            SetDefaultAttributesIfRequired();

            ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(@event);
            ServiceFactory.Instance.ProblemOperationsEvents.CreateProblemOperationEventIfRequired(@event);
            ServiceFactory.Instance.ApiExtensions.OnJournalEventLogged(@event);
        }

        #endregion       
    }
}
