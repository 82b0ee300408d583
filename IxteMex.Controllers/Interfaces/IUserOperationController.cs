using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Операции с пользователями (поиск и операции).
    /// </summary>
    public interface IUserOperationController
    {
        /// <summary>
        /// Поиск пользователя.
        /// </summary>
        /// <param name="userType">Тип пользователя.</param>
        /// <param name="title">Заголовок окна поиска.</param>
        /// <param name="validationCallback">Callback для выполнения необходимой проверки.</param>
        /// <returns>Результат выбора пользователя.</returns>
        UserSelectionResult SearchUser(UserType userType, string title, Func<UserSelectionResult, ValidationResult> validationCallback = null);

        /// <summary>
        /// Поиск пользователя.
        /// </summary>
        /// <param name="condition">Условия поиска.</param>
        /// <param name="title">Заголовок окна поиска.</param>
        /// <param name="validationCallback">Callback для выполнения необходимой проверки.</param>
        /// <returns>Результат выбора пользователя.</returns>
        UserSelectionResult SearchUser(Func<IUser, bool> condition, string title, Func<UserSelectionResult, ValidationResult> validationCallback = null);
    }
}
