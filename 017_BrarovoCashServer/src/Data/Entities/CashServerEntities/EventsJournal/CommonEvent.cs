using System;

using Brarovo.Common;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Framework.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    /// <summary>
    /// Журнальное событие.
    /// </summary>
    [FrontRootEntity(IsImmutable = true, IsConstant = true)]
    public abstract class CommonEvent : SynchronizedFrontEntity, ICommonGroup
    {
        /// <summary>
        /// The only non-nullable field. It always comes from the event date, never from an
        /// attribute.
        /// </summary>
        private readonly DateTime dateTime;
        /// <summary>
        /// Дата и время события
        /// </summary>
        public DateTime DateTime { get { return dateTime; } }

        private readonly Guid? user;
        /// <summary>
        /// Идентификатор пользователя, породившего событие.
        /// Если null - значит из сервера.
        /// </summary>
        public Guid? User { get { return user; } }

        private readonly Guid? terminal;
        /// <summary>
        /// Идентификатор ware-рабочего места, в котором произошло событие.
        /// Null если событие не произошло на рабочем месте или ware-ид рабочего места не запрошен пользователем.
        /// </summary>
        public Guid? Terminal { get { return terminal; } }

        private readonly int? session;
        /// <summary>
        /// Номер смены, в которой произошло событие.
        /// Null если номер смены не запрошен пользователем.
        /// </summary>
        public int? Session { get { return session; } }

        private readonly Guid? sessionId;
        /// <summary>
        /// Идентификатор сессии openApi
        /// </summary>
        public Guid? SessionId { get { return sessionId; } }

        /// <summary>
        /// Each concrete event supplies this, usually through a localization key built from its
        /// EventType.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Every record built from a raw event gets a fresh Guid, so building a record twice from
        /// the same event produces two distinct entities.
        /// </summary>
        protected CommonEvent(UserEvent userEvent) : base(Guid.NewGuid())
        {
            dateTime = userEvent.Date;
            user = userEvent.GetAttributeGuid("user");
            terminal = userEvent.GetAttributeGuid("terminal");
            session = userEvent.GetAttributeInt("session");
            sessionId = userEvent.GetAttributeGuid("sessionId");
        }

        // NOTE used for materializing the entity by ORM
        protected CommonEvent()
        {
        }
    }
}
