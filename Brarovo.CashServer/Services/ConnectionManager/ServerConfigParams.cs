using System;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.CashServer.Services.ConnectionManager
{
    /// <summary>
    /// Класс для передачи параметров конфигурации
    /// </summary>
    [Serializable]
    public sealed class ServerConfigParams
    {
        /// <param name="serverUrl">Адрес сервера braratroServer</param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="userPassword">Пароль</param>
        /// <param name="code">Код официанта - для входа по карте без пароля</param>
        public ServerConfigParams(string serverUrl, string userName, string userPassword, string code, string errorMessage)
        {
            ServerUrl = serverUrl;
            UserName = userName;
            UserPassword = userPassword;
            // An empty code is normalized to null, so callers only need to check for null.
            Code = !string.IsNullOrEmpty(code) ? code : null;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Адрес сервера braratroServer
        /// </summary>
        public string ServerUrl { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public string UserName { get; set; }

        /// <summary>
        /// Пароль
        /// </summary>
        public string UserPassword { get; set; }

        /// <summary>
        /// Код пользователя
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
