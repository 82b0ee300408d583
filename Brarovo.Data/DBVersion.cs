using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;
using Brarovo.Common;

namespace Brarovo.Data
{
    /// <summary>
    /// Содержит информацию о текущей ревизии базы
    /// </summary>
    [DataClass("DBVersion")]
    public class DBVersion
    {
        /// <summary>
        /// Public parameterless constructor. All fields start as null.
        /// </summary>
        public DBVersion()
        {
        }

        /// <summary>
        /// Констуктор класса
        /// </summary>
        /// <param name="revision">Ревизия базы</param>
        /// <param name="serverVersion">Версия серверной части</param> 
        /// <param name="userLanguage">Язык системы</param>
        /// <param name="userCountry">Страна пользователя</param>
        /// <param name="dbVendor">Поставщик базы данных</param>
        /// <param name="serverId">Идентификатор сервера</param>
        public DBVersion(int? revision, string serverVersion, string userLanguage, string userCountry, string dbVendor, Guid? serverId)
        {
            // Revision and serverId are nullable, so a version record may lack them.
            this.revision = revision;
            this.serverVersion = serverVersion;
            this.userLanguage = userLanguage;
            this.userCountry = userCountry;
            this.dbVendor = dbVendor;
            this.serverId = serverId;
        }

        
        /// <summary>
        /// Ревизия базы.
        /// </summary>
        private int? revision;

        /// <summary>
        /// Null means the revision is not known; it is not the same as revision 0.
        /// </summary>
        public int? Revision
        {
            get { return revision; }
            set { revision = value; }
        }
        
        
        /// <summary>
        /// Версия серверной части.
        /// </summary>
        private string serverVersion;

        public string ServerVersion
        {
            get { return serverVersion; }
            set { serverVersion = value; }
        }
        
        
        /// <summary>
        /// Язык системы
        /// </summary>
        private string userLanguage;

        public string UserLanguage
        {
            get { return userLanguage; }
            set { userLanguage = value; }
        }

        
        /// <summary>
        /// Страна пользователя
        /// </summary>
        private string userCountry;

        public string UserCountry
        {
            get { return userCountry; }
            set { userCountry = value; }
        }
        
        
        /// <summary>
        /// Поставщик базы данных
        /// </summary>
        private string dbVendor;

        public string DbVendor
        {
            get { return dbVendor; }
            set { dbVendor = value; }
        }
        
        
        /// <summary>
        /// Идентификатор сервера
        /// </summary>
        private Guid? serverId;

        /// <summary>
        /// Null when the server id is not known.
        /// </summary>
        public Guid? ServerId
        {
            get { return serverId; }
            set { serverId = value; }
        }
    }
}
