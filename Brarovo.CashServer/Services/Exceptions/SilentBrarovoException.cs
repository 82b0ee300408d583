using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    /// <summary>
    /// Класс для исключений, выбрасываемых без показа окна с ошибкой пользователю.
    /// Используется, например, при получении данных об операции, которая должна была быть отменена.
    /// </summary>
    public class SilentBrarovoException : BrarovoException
    {
        public SilentBrarovoException() { }
        /// <summary>
        /// The message is copied from innerException, so the inner exception must be non-null.
        /// </summary>
        public SilentBrarovoException(Exception innerException) : base(innerException.Message, innerException) { }
    }
}
