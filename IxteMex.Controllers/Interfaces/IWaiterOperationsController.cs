using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с официантами и открытыми сменами.
    /// </summary>
    public interface IWaiterOperationsController
    {
        /// <summary>
        /// Выполняет проверку возможности закрытия личной смены в данный момент.
        /// </summary>
        /// <param name="user">Официант.</param>
        /// <param name="isUserHimself">Пользователь пытается закрыть свою смену.</param>
        bool CanClosePersonalSession(IUser user, bool isUserHimself);

        /// <summary>
        /// Поиск официанта.
        /// </summary>
        /// <returns>Модель выбранного официанта.</returns>
        IWaiterModel SearchWaiter();
    }
}
