/*
 * Carries a braratroBiz connection request made of a connection identifier, a module number and a
 * free-form tag, all readable and writable.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Запрос на подключение к braratroBiz
    /// </summary>
    [DataClass("LicenseConnectionRequest")]
    public class LicenseConnectionRequest
    {
        /// <summary>
        /// connectionId is a non-nullable Guid, so an object built by the protected constructor
        /// holds Guid.Empty until it is set.
        /// </summary>
        private Guid connectionId;
        private int moduleId;
        private string tag;

        /// <summary>
        ///     Конструктор по умолчанию. Использовать only for persistence!
        /// </summary>
        protected LicenseConnectionRequest()
        {
        }

        public LicenseConnectionRequest(Guid connectionId, int moduleId, string tag)
        {
            this.connectionId = connectionId;
            this.moduleId = moduleId;
            this.tag = tag;
        }

        /// <summary>
        /// Only the connection id is set here; moduleId stays 0 and tag stays null until assigned
        /// through the setters.
        /// </summary>
        public LicenseConnectionRequest(Guid connectionId)
        {
            this.connectionId = connectionId;
        }

        public Guid ConnectionId
        {
            get { return connectionId; }
            set { connectionId = value; }
        }

        public int ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
    }
}
