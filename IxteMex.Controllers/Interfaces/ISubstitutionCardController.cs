using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер подставной карты.
    /// </summary>
    public interface ISubstitutionCardController : IDisposable
    {
        /// <summary>
        /// Операция после инициализации контроллера.
        /// </summary>
        void AfterInitialize();

        /// <summary>
        /// Сброс подставной карты.
        /// </summary>
        void Reset();
    }
}
