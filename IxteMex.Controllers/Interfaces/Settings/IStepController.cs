using System;

namespace IxteMex.Controllers.Interfaces.Settings
{
    /// <summary>
    /// Контроллер шага мастера настроек.
    /// </summary>
    public interface IStepController : IDisposable
    {
        /// <summary>
        /// Действия при входе в шаг мастера.
        /// </summary>
        void OnEnterStep();

        /// <summary>
        /// Действия при выходе из шага мастера.
        /// </summary>
        void OnLeaveStep();
    }
}
