/*
 * Marks a street as deleted or restores it, as one action in an edit session. PreCheckArguments
 * rejects a missing street, and CheckEntityStubs validates a stub that refers to a street created
 * earlier in the session. WriteChanges then resolves the street's builder through
 * EditSessionWriter, copies Delete into its IsDeleted flag and records the builder as changed in
 * the session's cached entities. The action asks for no entity locks and no permissions.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors.Actions
{
    [Serializable]
    internal sealed class DeleteOrRestoreStreet : IEditActionBase
    {
        #region Properties

        /// <summary>
        /// <c>true</c>, если удалить данные о улице.
        /// </summary>
        public bool Delete { get; [UsedImplicitly] set; }

        /// <summary>
        /// Улица для удаления или восстановления.
        /// </summary>
        public IStreetStub Street { get; [UsedImplicitly] set; }

        #endregion

        #region Implementation of IEditActionBase

        /// <summary>
        /// Yields an empty sequence, so no entity is locked for this action.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Brarovo.Data.Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Runs before any write, so a missing street is reported by property name and nothing
            // is changed.
            if (Street == null) throw new ArgumentNullException("DeleteOrRestoreStreet.Street");
        }

        static void Apply(bool delete, IStreetBuilder street, SessionContext context)
        {
            // A single flag covers both directions: true deletes the street, false restores it.
            street.IsDeleted = delete;
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var delete = Delete;
            // The stub may point to a street created earlier in the session or to an existing one;
            // GetStreet looks in the created entities and the cache.
            var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);

            Apply(delete, street, context);
            context.CachedEntities.AddChangedStreet(street);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only stubs of newly created streets are checked, using the session number and action
            // index; stubs of existing streets skip this check.
            if (Street is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
        }

        #endregion Implementation of IEditActionBase
    }
}
