using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер страницы авторизации
    /// </summary>
    public interface ILoginController : IDisposable
    {
        /// <summary>
        /// Показать настройки считывателя карт
        /// </summary>
        void ShowCardConfigIfNeed();
    }
}
