using System;
using Brarovo.CashServer.Services.Data;
namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер экрана оплаты заказа.
    /// </summary>
    public interface IPaymentScreenController : IDisposable
    {
        /// <summary>
        /// Проброс действия кнопки Оплата.
        /// </summary>
        void ButtonPayClick();

        /// <summary>
        /// Проверка, можно ли покинуть экран оплаты.
        /// </summary>
        /// <param name="currentUser">Текущий пользователь.</param>
        /// <returns>Можно ли покинуть экран оплаты.</returns>
        bool CanNavigateFrom(IUser currentUser = null);

        /// <summary>
        /// Уведомляет об обновлении экрана оплаты.
        /// </summary>
        void NotifyPaymentScreenUpdated();
    }
}
