using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Links staff members to substitution cards; a card string resolves back to at most one user.
    /// </summary>
    public interface ISubstitutionCardService
    {
        /// <summary>
        /// Получение инфо по карте подмены сотрудника.
        /// </summary>
        /// <param name="user"> Сотрудник. </param>
        /// <returns> Инфо по карте подмены. </returns>
        ISubstitutionCardInfo GetUserSubstitutionCard(IUser user);

        /// <summary>
        /// Привязывает карточку пользователя.
        /// </summary>
        /// <param name="user"> Сотрудник. </param>
        /// <param name="substitutionCard"> Карта подмены. </param>
        /// <param name="substitutionComment"> Комментарий. </param>
        void AddSubstitutionCard(IUser user, string substitutionCard, string substitutionComment);

        /// <summary>
        /// Отвязывает карточку пользователя.
        /// </summary>
        /// <param name="user"> Сотрудник. </param>
        void RemoveSubstitutionCard(IUser user);

        /// <summary>
        /// Проверяет наличие карты подмены у сотрудника.
        /// </summary>
        /// <param name="user"> Сотрудник. </param>
        /// <returns> True - если привязка есть, иначе - false. </returns>
        bool UserHasSubstitutionCard(IUser user);

        /// <summary>
        /// Получить сотрудника по карточке подмены.
        /// </summary>
        /// <param name="substCard">Карточка подмены.</param>
        /// <returns>Сотрудник. Null, если не найден.</returns>
        IUser GetUserBySubstitutionCard(string substCard);

        /// <summary>
        /// Возвращает комментарий к закрытию смены для пользователя.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <returns>Строка с комментарием.</returns>
        string GetSessionCloseComment(IUser user);
    }
}
