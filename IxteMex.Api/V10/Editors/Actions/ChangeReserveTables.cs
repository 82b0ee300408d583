using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Класс, позволяющий изменить столики в брони.
    /// </summary>
    [Serializable]
    internal sealed class ChangeReserveTables : IEditActionBase
    {
        /// <summary>
        /// Действие, устанавливающее данные брони.
        /// </summary>
        /// <param name="tables">Столики.</param>
        /// <param name="reserve">Бронь, у которой меняется статус.</param>
        private static void Apply(
            IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> tables,
            IReserveBuilder reserve,
            SessionContext context
        )
        {
            // The whole table set is replaced, not merged, by a new list; the reserve does not
            // share the list passed in.
            reserve.ReservedTables = new TablesList(tables);
            EditSessionWriter.UpdateReserveModificationInfo(reserve, context.User);
        }

        /// <summary>
        /// Столики.
        /// </summary>
        public IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> Tables { get; set; }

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
            // Only an existing reserve is locked; a reserve created in this session has no lock to
            // take. The tables are not locked.
            if (Reserve is IEntity reserve)
                yield return reserve.Id;
        }

        /// <summary>
        /// Необходимые разрешения.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Проверяет уровень аргументов метода сервиса до обращения к Front.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Tables is checked before Reserve, so when both are null the error names Tables.
            if (Tables == null)
                throw new ArgumentNullException($"{nameof(ChangeReserveTables)}.{nameof(Tables)}");
            if (Reserve == null)
                throw new ArgumentNullException($"{nameof(ChangeReserveTables)}.{nameof(Reserve)}");

            PreCheckArguments(Tables, Reserve);
        }

        /// <summary>
        /// Проверяет уровень корректности аргументов до обращения к Front.
        /// </summary>
        /// <param name="tables">Столики.</param>
        /// <param name="reserve">Бронь, у которой меняется статус.</param>
        private void PreCheckArguments(
            IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> tables,
            IReserveStub reserve
        )
        {
            // Order matters: emptiness and null items are checked before duplicates, because the
            // duplicate check reads table.Id and would fail on a null item.
            if (tables.IsEmpty())
                throw new ArgumentException($"{nameof(ChangeReserveTables)}.{nameof(ChangeReserveTables.Tables)} is empty.");
            if (tables.Any(table => table == null))
                throw new ArgumentException($"{nameof(ChangeReserveTables)}.{nameof(ChangeReserveTables.Tables)} contains null items.");
            // A single table cannot duplicate itself, so the Id scan runs only when there are two
            // or more items.
            if (tables.Count > 1 && tables.Select(table => table.Id).HasDuplicates())
                throw new ArgumentException($"{nameof(ChangeReserveTables)}.{nameof(ChangeReserveTables.Tables)} contains duplicate items.");
        }

        /// <summary>
        /// Проверяет уровень корректности аргументов после обращения к Front.
        /// </summary>
        /// <param name="tables">Столики.</param>
        /// <param name="reserve">Бронь, у которой меняется статус.</param>
        private void CheckArguments(
            IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> tables,
            IReserveBuilder reserve,
            SessionContext context
        )
        {
            // Deleted tables are rejected first, before the permission and status checks, so the
            // error names the bad table argument.
            EditSessionWriter.CheckTablesAreNotDeleted(tables, nameof(ChangeReserveTables));
            EditSessionWriter.CheckReserveEditPermission(context.User);
            EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);
            // Every table must be in one hall: {A, B} from one section gives one distinct value
            // and passes; a table from a second section gives two and throws. The check stops
            // after the second distinct section.
            if (tables.Select(table => table.TryGetSection()).Distinct().AtLeast(2))
                throw new ConstraintViolationException($"{nameof(ChangeReserveTables)}.{nameof(ChangeReserveTables.Tables)} contains tables from different sections.");
        }

        /// <summary>
        /// Записывает изменения в EditSession.
        /// </summary>
        /// <param name="context">Контекст исполнения.</param>
        /// <param name="createdEntities">Мапинг номера действия API к вновь созданной сущности.</param>
        /// <param name="actionNumbersToCreatedApiEntities">Мапинг номера действия API к вновь созданной сущности API.</param>
        /// <param name="i">Номер действия API.</param>
        /// <exception cref="ConstraintViolationException"> Столики относятся к разным залам. </exception>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            // Converts API tables into service tables before the reserve is resolved, so
            // CheckArguments and Apply both work on service objects. ToList avoids running
            // GetTable again for each later pass.
            var tables = Tables.Select(s => EditSessionWriter.GetTable(s)).ToList();
            var reserve = EditSessionWriter.GetReserve(createdEntities, context.CachedEntities, Reserve);
            // All checks run before Apply, so a failed check leaves the reserved tables unchanged.
            CheckArguments(tables, reserve, context);
            Apply(tables, reserve, context);
            context.CachedEntities.AddChangedReserve(reserve);
        }

        /// <summary>
        /// Проверить свойство Id у всех стабов, стабы которых находятся в коллекциях в данном действии.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Reserve is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Reserve, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Возвращает строковое представление действия.
        /// </summary>
        public override String ToString()
        {
            // Only the table count is printed, not the Ids, so the text stays short whatever the
            // list size.
            return $"{GetType().Name}: {nameof(Tables)} within {(Tables == null ? "null" : Tables.Count.ToString())} items, {nameof(Reserve)}=\"{(Reserve is IEntity reserveEntity ? reserveEntity.Id.ToString() : Reserve?.ToString() ?? "null")}\"";
        }
    }
}
