using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Результат проверки поддержки идентификационного кода с информацией по флагам для обработки и верификации
    /// </summary>
    public class IdentifierCodeSupportResult
    {
        /// <summary>
        /// Отображает поддерживается ли код
        /// </summary>
        public bool IsSupported { get; set; }

        /// <summary>
        /// Флаги для обработки и верификации кода
        /// </summary>
        public IdentifierCodeHandlerFlags CodeHandlerFlags { get; set; }

        /// <summary>
        /// Сообщение о поддержке кода, его можно вывести пользователю
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Обработчики, которые можно применить к коду
        /// </summary>
        public IList<OrderItemCodeHandler> Handlers { get; set; }
    }
}
