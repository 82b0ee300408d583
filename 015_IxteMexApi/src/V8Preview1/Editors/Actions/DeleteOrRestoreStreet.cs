/*
 * Marks a street, either one created earlier in the edit session or an existing one, as deleted or
 * restored. PreCheckArguments rejects a missing stub, and CheckEntityStubs validates stubs for new
 * entities using the session number and action index. WriteChanges resolves the stub to a street
 * builder, sets its deletion flag and records the street as changed in the session cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview1;

namespace IxteMex.Api.V8Preview1.Editors.Actions
{
    [Serializable]
    internal sealed class DeleteOrRestoreStreet : IEditActionBase
    {
        // Признак удаления
        public bool Delete
        {
            get;
            set;
        }

        // Стаб улицы
        public IStreetStub Street
        {
            get;
            set;
        }

        /// <summary>
        /// The flag is assigned directly, so true deletes and false restores, and repeating the
        /// same value leaves the street unchanged.
        /// </summary>
        private static void Apply(bool delete, IStreetBuilder street, 
            SessionContext context)
        {
            // Применяем
            street.IsDeleted = delete;
        }
        
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Yields nothing, so this action asks for no entity locks.
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Street == null)
            {
                throw new ArgumentNullException("DeleteOrRestoreStreet.Street");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var delete = Delete;
            // The stub is resolved using the entities created earlier in this session and the
            // session's cached entities.
            var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);

            Apply(delete, street, context);
            // Recording the street as changed is a separate step from setting its flag.
            context.CachedEntities.AddChangedStreet(street);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs for entities created in the session get this check.
            if (Street is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
            }
        }
    }
}
