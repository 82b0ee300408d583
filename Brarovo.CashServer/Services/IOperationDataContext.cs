using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Контекст данных операции
    /// </summary>
    public interface IOperationDataContext
    {
        /// <summary>
        /// Строка пользовательских данных.
        /// </summary>
        String GetCustomData();

        /// <summary>
        /// Задает строку пользовательских данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        void SetCustomData(String value);
    }
}
