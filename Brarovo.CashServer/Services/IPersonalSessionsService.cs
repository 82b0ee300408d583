using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    ///     Сервис учета срезов ответственности
    /// </summary>
    public interface IPersonalSessionsService : IInitable
    {
        /// <summary>
        ///     Открыть срез ответственности для указанного пользователя
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="date">Дата/время, с которого необходимо открыть срез ответственности</param>
        /// <param name="role">Роль пользователя</param>
        bool Open(IUser user, DateTime date, IRole role);

        /// <summary>
        ///     Оператор открыл срез ответственности?
        /// </summary>
        /// <param name="user">Пользователь, для которого проверяется наличие среза ответственности</param>
        bool Has(IUser user);

        /// <summary>
        ///     Закрыть срез ответственности указанного пользователя. Метод вернёт true, если срез был закрыт (изменилось состояние сервиса)
        /// </summary>
        /// <param name="user">Пользователь среза ответственности, который необходимо закрыть</param>
        /// <param name="date">Дата/время, по которое действителен срез ответственности</param>
        /// <param name="sendSync">Если это было изменение состояния с этого(локального) клиента?</param>
        bool Close(IUser user, DateTime date, bool sendSync);

        /// <summary>
        ///     Закрыть несколько срезов ответственности. Возвращает true, если хотя бы один из срезов был закрыт (изменилось состояние сервиса)
        /// </summary>
        /// <param name="sessionsToClose">Срезы ответственности, которые необходимо закрыть: пользователь - дата/время по которое он ответственный.</param>
        /// <param name="sendSync">Если это было изменение состояния с этого(локального) клиента?</param>
        bool Close(IDictionary<IUser, DateTime> sessionsToClose, bool sendSync);

        /// <summary>
        ///     Сменить роль пользователя. Метод вернёт true, если роль изменилась (изменилось состояние сервиса)
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="changeTime">Дата/время, с которого заносим информацию о смене роли</param>
        /// <param name="role">Новая роль пользователя</param>
        bool ChangeRole(IUser user, DateTime changeTime, IRole role);

        /// <summary>
        ///     Получить дату начала работы для пользователя. В случае, если среза ответственности нет,
        ///     смен и смены прав нет, то вернёт <see cref="DateTime.MinValue" />
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Дата начала работы</returns>
        DateTime GetStartDate(IUser user);

        /// <summary>
        ///     Получить текущую роль пользователя. В случае, если роли нет, то вернёт <see langword="null" />
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Текущая роль пользователя</returns>
        IRole GetCurrentRole(IUser user);

        /// <summary>
        ///     Получить пользователей, у которых открыты срезы ответственности
        /// </summary>
        /// <returns>Пользователи, у которых открыты срезы ответственности</returns>
        IEnumerable<IUser> GetUsers();

        /// <summary>
        /// Получить словарь пользователь - информация о его срезе. 
        /// В случае, если нет среза ответственности, то PersonalSessionInfo будет null.
        /// </summary>
        IDictionary<IUser, PersonalSessionInfo> GetAllSessions();

        /// <summary>
        ///     Срезы ответственности поменялись
        /// </summary>
        IObservable<PersonalSessionsChangedEventArgs> SessionsChanged { get; }

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="permission">Проверяемое право</param>
        bool Allowed(IUser user, Permission permission);

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="permissions">Проверяемые права</param>
        bool Allowed(IUser user, params Permission[] permissions);

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="role">Роль пользователя (или null, если использовать текущую)</param>
        /// <param name="checkMode">Режим проверки прав. Если указан <c>PermissionsCheckMode.OnServer</c>, то права будут проверены на сервере (с учетом последних его настроек).</param>
        /// <param name="permissions">Перечень проверяемых прав</param>
        bool Allowed(IUser user, IRole role, PermissionsCheckMode checkMode, params Permission[] permissions);

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="permissions">Перечень проверяемых прав</param>
        bool AllowedAny(IUser user, params Permission[] permissions);

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="permissions">Перечень проверяемых прав</param>
        bool AllowedAny(IUser user, IEnumerable<Permission> permissions);

        /// <summary>
        ///     Проверка прав пользователей по чёткому соответствию и контекстно-зависимо
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="checkMode">Режим проверки прав. Если указан <c>PermissionsCheckMode.OnServer</c>, то права будут проверены на сервере (с учетом последних его настроек).</param>
        /// <param name="permissions">Перечень проверяемых прав</param>
        bool Allowed(IUser user, PermissionsCheckMode checkMode, params Permission[] permissions);
    }
}
