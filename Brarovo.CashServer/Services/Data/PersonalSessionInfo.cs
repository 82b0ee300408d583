using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о сессии сотрудника.
    /// </summary>
    public sealed class PersonalSessionInfo
    {
        /// <summary>
        /// Дата и время открытия сессии.
        /// </summary>
        public DateTime OpenTime { get; private set; }

        /// <summary>
        /// Роль на сессии сотрудника.
        /// </summary>
        public IRole Role { get; private set; }

        /// <summary>
        /// Роль сотрудника на момент открытия сессии.
        /// </summary>
        public IRole UserRoleOnOpen { get; private set; }

        /// <summary>
        /// Дата и время смены роли на сессии сотрудника.
        /// </summary>
        public DateTime LastRoleChangeTime { get; private set; }

        /// <summary>
        /// Для сериализации.
        /// </summary>
        private PersonalSessionInfo() { }

        /// <summary>
        /// Создает новый экземпляр <see cref="PersonalSessionInfo"/>.
        /// </summary>
        /// <param name="openTime">Дата и время открытия сессии.</param>
        /// <param name="role">Роль на сессии сотрудника.</param>
        /// <param name="userRoleOnOpen">Роль сотрудника на момент открытия сессии.</param>
        /// <exception cref="ArgumentNullException">Невалидные аргументы конструктора.</exception>
        public PersonalSessionInfo(DateTime openTime, IRole role, IRole userRoleOnOpen) : this(openTime, role, openTime)
        {
            if (userRoleOnOpen == null)
                throw new ArgumentNullException("userRoleOnOpen");
            UserRoleOnOpen = userRoleOnOpen;
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="PersonalSessionInfo"/>.
        /// </summary>
        /// <param name="openTime">Дата и время открытия сессии.</param>
        /// <param name="role">Роль на сессии сотрудника.</param>
        /// <param name="lastRoleChangeTime">Дата и время смены роли на сессии сотрудника.</param>
        private PersonalSessionInfo(DateTime openTime, IRole role, DateTime lastRoleChangeTime)
        {
            OpenTime = openTime;
            Role = role;
            LastRoleChangeTime = lastRoleChangeTime;
        }
        
        /// <summary>
        /// Возвращает копию сессионную информацию с новой ролью.
        /// </summary>
        /// <param name="newRole">Новая роль.</param>
        /// <param name="changeTime">Время изменения.</param>
        /// <returns>Копия сессионной информации с новой ролью.</returns>
        public PersonalSessionInfo ChangeRole(IRole newRole, DateTime changeTime)
        {
            if (newRole == null) throw new ArgumentNullException("newRole");

            // The role held at opening is carried over unchanged, so it keeps reflecting the state
            // at session start after any number of changes.
            return new PersonalSessionInfo(OpenTime, newRole, changeTime) { UserRoleOnOpen = UserRoleOnOpen };
        }
    }
}
