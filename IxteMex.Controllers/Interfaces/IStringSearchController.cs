using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер поиска по строке.
    /// </summary>
    public interface IStringSearchController : IUpdatableSearchController, IDisposable
    {
        /// <summary>
        /// Инициализация контроллера.
        /// </summary>
        void Init();
    }
}
