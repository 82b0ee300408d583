using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер окна редактирования резерва.
    /// </summary>
    public interface IReserveEditController : IDisposable
    {
        /// <summary>
        /// Инициализация контроллера.
        /// </summary>
        void Init();
    }
}
