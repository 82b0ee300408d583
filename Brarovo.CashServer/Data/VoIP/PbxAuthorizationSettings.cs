/*
 * Login and password for connecting to the PBX, read-only and created only through
 * ConvertIfNotEmpty.
 */
using Brarovo.CashServer.Communication.Processing;
using Brarovo.CashServer.Services.Data.VoIP;

namespace Brarovo.CashServer.Data.VoIP
{
    /// <summary>
    /// Параметры авторизации подключения к АТС.
    /// </summary>
    [CashServerDataClass]
    public sealed class PbxAuthorizationSettings : IPbxAuthorizationSettings
    {
        private readonly string login;

        private readonly string password;

        /// <summary>
        /// Логин для подключения к АТС.
        /// </summary>
        public string Login
        {
            get { return login; }
        }

        /// <summary>
        /// Пароль для подключения к АТС.
        /// </summary>
        public string Password
        {
            get { return password; }
        }

        private PbxAuthorizationSettings()
        {
        }

        private PbxAuthorizationSettings(Brarovo.Data.PbxAuthorizationSettings source)
        {
            login = source.Login;
            password = source.Password;
        }

        /// <summary>
        /// Returns null only when both login and password are null. If just one is set, an instance
        /// is still created with the other left null. A null source throws when its Login is read.
        /// </summary>
        public static PbxAuthorizationSettings ConvertIfNotEmpty(Brarovo.Data.PbxAuthorizationSettings source)
        {
            if (source.Login == null && source.Password == null) return null;
            return new PbxAuthorizationSettings(source);
        }
    }
}
