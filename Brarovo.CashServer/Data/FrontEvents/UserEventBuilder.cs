/*
 * Builds a single user event with typed, named attributes and then saves it. The constructor
 * creates the event with a new id, the given type and a date. Each SetAttribute overload first
 * rejects a null or already used name, then fills the matching type field and keys the attribute
 * by event date, event id and name. SaveEvent adds user, terminal and session attributes the
 * caller has not set, then hands the event to the update queue, to problem operation checks and to
 * the API extensions, in that order.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.FrontEvents
{
    /// <summary>
    /// Построитель события, предназначенного для синхронизации rf
    /// со сторонними приложениями через Api
    /// </summary>
    internal sealed class UserEventBuilder : Services.IUserEventBuilder
    {
        private readonly Brarovo.Data.UserEvent @event;
        /// <summary>
        /// String attribute values longer than this are cut to the first 2000 characters.
        /// </summary>
        private const int MaxStringLength = 2000;
        /// <summary>
        /// This records names already added, so a second attribute with the same name is rejected
        /// and default attributes do not overwrite names the caller set.
        /// </summary>
        private readonly HashSet<string> usedAttributeNames = new HashSet<string>();

        internal UserEventBuilder(string eventType, DateTime? date = null)
        {
            if (eventType == null)
            {
                throw new ArgumentNullException("eventType");
            }

            // Without an explicit date, the event takes DateTime.Now, which is local time. That
            // date then becomes part of every attribute id.
            @event = new Brarovo.Data.UserEvent(Guid.NewGuid(), null, date ?? DateTime.Now, eventType);
        }

        /// <summary>
        /// A default is skipped whenever the caller already used its name. The user and session
        /// defaults are also skipped when there is no active user session or no cafe session for
        /// the default cash register.
        /// </summary>
        private void SetDefaultAttributesIfRequired()
        {
            if (!usedAttributeNames.Contains("user"))
            {
                var currentUserSession = Services.ServiceFactory.Instance.CurrentUser.ActiveSession;
                if (currentUserSession != null)
                {
                    SetAttribute("user", currentUserSession.User);
                }
            }
            if (!usedAttributeNames.Contains("terminal"))
            {
                SetAttribute("terminal", Services.ServiceFactory.Instance.LocalDevices.LocalTerminal);
            }
            if (!usedAttributeNames.Contains("session"))
            {
                var defaultCashRegister = Services.ServiceFactory.Instance.LocalDevices.DefaultCashRegister;
                var currentSession = Services.ServiceFactory.Instance.CafeSessions[defaultCashRegister];
                if (currentSession != null)
                {
                    SetAttribute("session", currentSession.Number);
                }
            }
        }

        /// <summary>
        /// A null value still has its name checked, but it adds nothing and does not record the
        /// name, so the same name can be set again later.
        /// </summary>
        public Services.IUserEventBuilder SetAttribute(string name, string value)
        {
            VerifyNewAttributeName(name);

            if (value == null)
            {
                return this;
            }

            // For example, a 2500-character value is stored as its first 2000 characters. Shorter
            // values are kept as they are.
            var attribute = new Brarovo.Data.UserEventAttribute
                                {
                                    Type = "String",
                                    ValueString = value.Length > MaxStringLength
                                                      ? value.Substring(0, MaxStringLength)
                                                      : value
                                };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, decimal value)
        {
            VerifyNewAttributeName(name);

            var attribute = new Brarovo.Data.UserEventAttribute
                {
                    Type = "Decimal",
                    ValueNumber = value
                };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, Guid value)
        {
            VerifyNewAttributeName(name);

            var attribute = new Brarovo.Data.UserEventAttribute
                                {
                                    Type = "Guid",
                                    ValueGuid = value
                                };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, bool value)
        {
            VerifyNewAttributeName(name);

            // Booleans are stored in the numeric field, as 1 for true and 0 for false.
            var attribute = new Brarovo.Data.UserEventAttribute
                {
                    Type = "Boolean",
                    ValueNumber = value ? decimal.One : decimal.Zero
                };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        /// <summary>
        /// Unlike the string and entity overloads, null still adds an attribute, with a null
        /// ValueNumber.
        /// </summary>
        public Services.IUserEventBuilder SetAttribute(string name, bool? value)
        {
            VerifyNewAttributeName(name);

            var attribute = new Brarovo.Data.UserEventAttribute
            {
                Type = "Boolean",
                ValueNumber = value == null ? null : (value.Value ? decimal.One : decimal.Zero as decimal?)
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, DateTime value)
        {
            VerifyNewAttributeName(name);

            var attribute = new Brarovo.Data.UserEventAttribute
                                {
                                    Type = "DateTime",
                                    ValueDate = value
                                };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, DateTime? value)
        {
            VerifyNewAttributeName(name);

            var attribute = new Brarovo.Data.UserEventAttribute
            {
                Type = "DateTime",
                ValueDate = value
            };
            AddAttributeToEvent(name, attribute);
            return this;
        }

        /// <summary>
        /// This overload and the next two cast to IEntity and call the private overload, so null
        /// handling and name checks are the same for all three.
        /// </summary>
        public Services.IUserEventBuilder SetAttribute(string name, Framework.Data.IRootEntity rootEntity)
        {
            SetAttribute(name, (Framework.Data.IEntity)rootEntity);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, Services.Data.ICommonEntityData commonEntity)
        {
            SetAttribute(name, (Framework.Data.IEntity)commonEntity);
            return this;
        }

        public Services.IUserEventBuilder SetAttribute(string name, Brarovo.Data.User user)
        {
            SetAttribute(name, (Framework.Data.IEntity)user);
            return this;
        }

        /// <summary>
        /// The attribute type is the runtime class name of the entity, and only its Id is stored. A
        /// null entity adds nothing and leaves the name unused.
        /// </summary>
        private void SetAttribute(string name, Framework.Data.IEntity entity)
        {
            VerifyNewAttributeName(name);

            if (entity == null)
            {
                return;
            }

            var attribute = new Brarovo.Data.UserEventAttribute
                                {
                                    Type = entity.GetType().Name,
                                    ValueGuid = entity.Id
                                };
            AddAttributeToEvent(name, attribute);
        }

        /// <summary>
        /// This only checks the name. The caller registers the name in AddAttributeToEvent after
        /// the attribute has been added.
        /// </summary>
        private void VerifyNewAttributeName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (usedAttributeNames.Contains(name))
            {
                throw new ArgumentException("Attribute '" + name + "' already has been set.", "name");
            }
        }

        private void AddAttributeToEvent(string attributeName, Brarovo.Data.UserEventAttribute attribute)
        {
            // The attribute id combines the event date, the event id and the attribute name, so
            // names must be unique within one event.
            attribute.Id = new Brarovo.Data.UserEventAttributeId(@event.Date, @event.Id, attributeName);
            @event.Attributes.Add(attribute);

            usedAttributeNames.Add(attributeName);
        }

        /// <summary>
        /// Сохраняет событие в кеш
        /// </summary>
        public void SaveEvent()
        {
            // Defaults are added first so that they are part of the event before it is queued and
            // passed to the other services.
            SetDefaultAttributesIfRequired();
            Services.ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(@event);
            Services.ServiceFactory.Instance.ProblemOperationsEvents.CreateProblemOperationEventIfRequired(@event);
            Services.ServiceFactory.Instance.ApiExtensions.OnJournalEventLogged(@event);
        }
    }
}
