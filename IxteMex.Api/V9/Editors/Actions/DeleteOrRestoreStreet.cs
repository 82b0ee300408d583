/*
 * Marks one street as deleted or restored within an edit session. The caller first validates the
 * action through PreCheckArguments and CheckEntityStubs. WriteChanges then resolves the street
 * builder from the session's created and cached entities, sets its IsDeleted flag and records it
 * as changed. The action asks for no locks or permissions.
 */
extern alias IxteMexApiV9;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using StreetBuilder = Brarovo.CashServer.Services.EntityBuilders.Common.IStreetBuilder;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    internal sealed class DeleteOrRestoreStreet : IEditActionBase
    {
        /// <summary>
        /// The context parameter goes unused; true deletes the street and false restores it.
        /// </summary>
        private static void Apply(bool delete, StreetBuilder street, SessionContext context)
        {
            street.IsDeleted = delete;
        }

        #region Properties / Свойства

        /// <summary>
        /// Удаляем или восстанавливаем?
        /// </summary>
        public bool Delete { get; set; }

        /// <summary>
        /// Удаляемая или восстанавливаемая улица.
        /// </summary>
        public IStreetStub Street { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Yields an empty sequence, so no entity is locked for this action.
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // A null Street fails early here, before WriteChanges tries to resolve it.
            if (Street == null) throw new ArgumentNullException("DeleteOrRestoreStreet.Street");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var del = Delete;
            var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);
            Apply(del, street, context);
            // Registers the modified builder in the cache after the flag is set.
            context.CachedEntities.AddChangedStreet(street);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs for entities created in the session are checked; references to existing
            // streets skip this step.
            if (Street is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Представить значения свойств действия в виде читаемой строки.
        /// </summary>
        public override string ToString()
        {
            // The street's Id is preferred, then the stub's own text, then "null", for example
            // DeleteOrRestoreStreet: Delete="True", Street="<id>".
            return $"{GetType().Name}: Delete=\"{Delete}\", Street=\"{(Street as IEntity)?.Id.ToString() ?? Street?.ToString() ?? "null"}\"";
        }

        #endregion Methods / Методы
    }
}
