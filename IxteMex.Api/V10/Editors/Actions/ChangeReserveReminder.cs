using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Класс, позволяющий изменить необходимость напомнить гостю о предварительном заказе.
    /// </summary>
    [Serializable]
    internal sealed class ChangeReserveReminder : IEditActionBase
    {
        /// <summary>
        /// Действие, устанавливающее данные брони.
        /// </summary>
        /// <param name="shouldRemind">Нужно ли позвонить гостю для напоминания о заказе.</param>
        /// <param name="reserve">Бронь, у которой меняется статус.</param>
        private static void Apply(
            Boolean shouldRemind,
            IReserveBuilder reserve,
            SessionContext context
        )
        {
            // The flag is assigned only after CheckArguments has passed in WriteChanges, so a
            // rejected action leaves the reserve untouched.
            reserve.ShouldRemind = shouldRemind;
            EditSessionWriter.UpdateReserveModificationInfo(reserve, context.User);
        }

        /// <summary>
        /// Нужно ли позвонить гостю для напоминания о заказе.
        /// </summary>
        public Boolean ShouldRemind { get; set; }

        /// <summary>
        /// Бронь, у которой меняется статус.
        /// </summary>
        public IReserveStub Reserve { get; set; }

        /// <summary>
        /// Описание действия.
        /// </summary>
        String IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Получить ИД lock-объектов.
        /// </summary>
        /// <returns>ИД lock-объектов.</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only a reserve that already exists has an Id to lock; a stub for a reserve created
            // earlier in the same session yields nothing here.
            if (Reserve is IEntity reserve)
                yield return reserve.Id;
        }

        /// <summary>
        /// Необходимые разрешения.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are demanded up front; the reserve edit right is checked later in
            // CheckArguments, once the user is known from the context.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Проверяет уровень аргументов метода сервиса до обращения к Front.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only the reference is checked here; ShouldRemind is a Boolean, so any value is
            // valid.
            if (Reserve == null)
                throw new ArgumentNullException($"{nameof(ChangeReserveReminder)}.{nameof(Reserve)}");
        }

        /// <summary>
        /// Проверяет уровень корректности аргументов после обращения к Front.
        /// </summary>
        /// <param name="shouldRemind">Нужно ли позвонить гостю для напоминания о заказе.</param>
        /// <param name="reserve">Бронь, у которой меняется статус.</param>
        private void CheckArguments(Boolean shouldRemind, IReserveBuilder reserve, SessionContext context)
        {
            // The right to edit reserves is checked before the status, so a user without that
            // right gets the permission error even for a reserve that is no longer new.
            EditSessionWriter.CheckReserveEditPermission(context.User);
            EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
        }

        /// <summary>
        /// Записывает изменения в EditSession.
        /// </summary>
        /// <param name="context">Контекст исполнения.</param>
        /// <param name="createdEntities">Мапинг номера действия API к вновь созданной сущности.</param>
        /// <param name="actionNumbersToCreatedApiEntities">Мапинг номера действия API к вновь созданной сущности API.</param>
        /// <param name="i">Номер действия API.</param>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            var shouldRemind = ShouldRemind;
            // Resolves the stub either to a reserve created by an earlier action in this session
            // or to a cached existing one, so both kinds of stub go through the same checks.
            var reserve = EditSessionWriter.GetReserve(createdEntities, context.CachedEntities, Reserve);
            CheckArguments(shouldRemind, reserve, context);
            Apply(shouldRemind, reserve, context);
            // Registers the reserve as changed so the session writes it; without this call the new
            // flag would stay only on the builder.
            context.CachedEntities.AddChangedReserve(reserve);
        }

        /// <summary>
        /// Проверить свойство Id у всех стабов, стабы которых находятся в коллекциях в данном действии.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub must point at an action that created a reserve; this is checked
            // before any changes are written.
            if (Reserve is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Reserve, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Возвращает строковое представление действия.
        /// </summary>
        public override String ToString()
        {
            return $"{GetType().Name}: {nameof(ShouldRemind)}=\"{ShouldRemind}\", {nameof(Reserve)}=\"{(Reserve is IEntity reserveEntity ? reserveEntity.Id.ToString() : Reserve?.ToString() ?? "null")}\"";
        }
    }
}
