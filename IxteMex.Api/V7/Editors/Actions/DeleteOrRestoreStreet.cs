/*
 * Marks a street as deleted or restores it by setting its IsDeleted flag to the Delete value.
 * PreCheckArguments rejects a missing Street, and CheckEntityStubs validates stubs for streets
 * created in the session. WriteChanges resolves the stub to a builder, applies the flag and
 * records the street as changed. No entities are locked and no permissions are required.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	sealed class DeleteOrRestoreStreet : IEditActionBase
	{
		/// <summary>
		/// True sets IsDeleted; false clears it, restoring the street.
		/// </summary>
		public bool Delete { get; set; }

		public IStreetStub Street { get; set; }

		string IEditActionBase.Description { get { return GetType().Name; } }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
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

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var delete = Delete;
			// Resolves the stub against entities created in this session and the cached entities
			// to get the builder to modify.
			var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);
			Apply(delete, street, context);
			// Records the street in the cache's set of changed streets once the flag is set.
			context.CachedEntities.AddChangedStreet(street);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for new entities are checked here; references to existing streets pass
			// through.
			if (Street is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Street, sessionNumber, actionIndex);
			}
		}

		static void Apply(
			bool delete,
			IStreetBuilder street,
			SessionContext context)
		{
			// Assigning the same value again leaves the flag unchanged, so a repeated delete or
			// restore has no further effect.
			street.IsDeleted = delete;
		}

		public override string ToString()
		{
			// Shows the entity Id when the stub is an IEntity, otherwise the stub's own text,
			// otherwise "null".
			return string.Format(
				"{0}: Delete=\"{1}\", Street=\"{2}\"",
				GetType().Name,
				Delete,
				(Street as IEntity)?.Id.ToString() ?? Street?.ToString() ?? "null");
		}
	}
}
