/*
 * Marks a street as deleted or restores it as one step of an edit session. PreCheckArguments
 * rejects a missing street stub. WriteChanges resolves the stub to a street builder through
 * EditSessionWriter, using entities created earlier in the session and the context's cache. It
 * then sets the builder's deleted flag from Delete and records the street as changed in the cache.
 * The action asks for no lockable entities and no permissions.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    internal sealed class DeleteOrRestoreStreet : IEditActionBase
    {
        /// <summary>
        /// True deletes the street and false restores it, because the value is copied straight into
        /// IsDeleted.
        /// </summary>
        public Boolean Delete { get; set; }
        private IStreetStub street;
        public IStreetStub Street { get { return street; } set { street = value; } }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Enumerable.Empty<Permission>();

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Street == null) { throw new ArgumentNullException("DeleteOrRestoreStreet.Street"); }
        }

        private static void Apply(Boolean delete, IStreetBuilder street, SessionContext context)
        {
            street.IsDeleted = delete;
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            var delete = this.Delete;
            var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, this.Street);

            Apply(delete, street, context);

            context.CachedEntities.AddChangedStreet(street);
        }

        void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
        {
            // Only stubs for streets created earlier in the session are validated against the
            // session number and action index; stubs for existing streets pass without a check
            // here.
            if (Street is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // The inner null test is reached only when Street is null, so a missing street prints
            // "null"; otherwise the street's Id is printed.
            return string.Format("{0}: Delete=\"{1}\", Street=\"{2}\"", GetType().Name, this.Delete, Street == null ? ((this.Street == null) ? "null" : this.Street.ToString()) : Street.Id.ToString());
        }
    }
}
