extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V5.Editors
{
    /// <summary>
    /// Интерфейс действия редактирования, который используется для разработки API.
    /// </summary>
    internal interface IEditActionBase
    {
        /// <summary>
        /// Возвращает идентификаторы всех редактируемых объектов
        /// </summary>
        IEnumerable<Guid> GetLockableEntitiesIds();

        /// <summary>
        /// Запрашивает у действия необходимые для его выполнения привелегии.
        /// </summary>
        /// <returns>Список необходимых привелегий.</returns>
        IEnumerable<Permission> GetRequiredPermissions();

        /// <summary>
        /// Метод вызывается до того, как действие попытается захватить блокировки и разрешить сущности, поэтому здесь можно проверять 
        /// корректность аргументов до того, как сущности будут захвачены.Если аргументы некорректны, то этот метод должен выбросить исключение.
        /// </summary>
        /// <param name="context">Контекст с лоадерами и прочей полезной информацией.</param>
        /// <remarks>
        /// ВАЖНО: метод не обязан восстанавливать состояние действия в случае исключения. Поэтому не рекомендуется использовать те же действия,
        /// которые возвращал этот метод для метода WriteChanges(). Безопаснее всего создать новое действие с корректными параметрами и вернуть его из метода.
        /// </remarks>
        void PreCheckArguments(SessionContext context);

        /// <summary>
        /// Метод вызывается сразу после того, как сущности были успешно захвачены. Желательно проверять обязательные поля и ограничения связанные с удалением здесь, 
        /// поскольку сущности гарантированно не будут изменены пока действие иполняется..
        /// </summary>
        /// <param name="sessionNumber">Номер текущей сессии.</param>
        /// <param name="actionIndex">Индекс действия.</param>
        void CheckEntityStubs(int sessionNumber, int actionIndex);

        /// <summary>
        /// Применяет изменения к сущностям.
        /// </summary>
        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
