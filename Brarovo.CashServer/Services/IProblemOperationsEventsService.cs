using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис возможных проблемных событий
    /// </summary>
    public interface IProblemOperationsEventsService : IInitable, IDisposable
    {
        /// <summary>
        /// Создание проблемного события, если это требуется.
        /// </summary>
        /// <param name="event">Оригинально событие.</param>
        void CreateProblemOperationEventIfRequired(UserEvent @event);

        /// <summary>
        /// Получение проблемных событий за временной период
        /// </summary>
        /// <param name="allTerminalsEvents">
        /// При <see langword="true"/> быдут использованы события со всех терминалов.
        /// Иначе события только с текущего терминала.
        /// </param>
        /// <param name="begin">Начало периода.</param>
        /// <param name="end">Конец периода.</param>
        IReadOnlyCollection<ICommonGroup> GetProblemOperationsEvents(bool allTerminalsEvents, DateTime begin, DateTime end);
    }
}
