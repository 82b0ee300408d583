using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер личного кабинета пользователя.
    /// </summary>
    public interface IUserPersonalPageController : IKeyboardController, IDisposable
    {
        /// <summary>
        /// Инициализация загрузки данных в экран.
        /// </summary>
        void InitialLoadData();
    }
}
