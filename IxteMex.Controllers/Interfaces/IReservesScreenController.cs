using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер экрана "Резервы банкеты".
    /// </summary>
    public interface IReservesScreenController : IDisposable
    {
        /// <summary>
        /// Инициализация загрузки данных в экран.
        /// </summary>
        /// <param name="dayFrom">Дата от.</param>
        /// <param name="dayTo">Дата по.</param>
        void InitialLoadData(DateTime dayFrom, DateTime dayTo);

        /// <summary>
        /// Дата от.
        /// </summary>
        DateTime DateFrom { get; }

        /// <summary>
        /// Дата по.
        /// </summary>
        DateTime DateTo { get; }
    }
}
