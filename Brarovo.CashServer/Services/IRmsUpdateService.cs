using Brarovo.Data;
using Brarovo.Framework.Data;
using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Предоставляет доступ к событиям связанным с обновлениями в rms
    /// </summary>
    public interface IRmsUpdateService : IDisposable
    {
        /// <summary>
        /// Событие на обновление состояния
        /// </summary>
        event EntitiesUpdateFinished UpdateFinished;

        /// <summary>
        /// Событие изменения состояния подключения
        /// </summary>
        event AsyncErrorHandler ConnectionStatusChanged;

        /// <summary>
        /// Начать прослушивание событий связанных с обновлениями на rms
        /// </summary>
        void BeginListen();

        /// <summary>
        /// Принудительный вызов события UpdateFinished
        /// </summary>
        void OnUpdateFinished();
    }
}
