using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Результат верификации кода
    /// </summary>
    public class CodeVerificationResult
    {
        /// <summary>
        /// Разрешена ли обработка кода
        /// </summary>
        public bool IsAllowed { get; set; }

        /// <summary>
        /// Параметры полученные после верификации кода
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Сообщение, которое иожно вывести пользователю если код не прошёл верификацию
        /// </summary>
        public string UserMessage { get; set; }
    }
}
