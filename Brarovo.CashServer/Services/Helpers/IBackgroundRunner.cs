using System;

namespace Brarovo.CashServer.Services.Helpers
{
    /// <summary>
    /// Runs work off the calling thread and passes it a way to report progress messages.
    /// </summary>
    public interface IBackgroundRunner
    {
        /// <summary>
        /// Выполняет действие в отдельном потоке.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        void Run(Action<Action<string>, bool> action, string message);

        /// <summary>
        /// Выполняет действие в отдельном потоке.
        /// </summary>
        /// <typeparam name="T">Тип ответа.</typeparam>
        /// <param name="message">Сообщение.</param>
        /// <returns>Произведенное действие.</returns>
        T Run<T>(Func<IObserver<string>, bool, T> func, string message);
    }
}
