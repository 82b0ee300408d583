/*
 * Sets or clears the deleted flag on one street as a single edit action. PreCheckArguments rejects
 * a missing street, and CheckEntityStubs validates a new-entity stub against the session number
 * and action index. WriteChanges then resolves the street stub to a street builder, flags it and
 * records it as changed in the session cache. The action locks no entities and requires no
 * permissions.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V10.Editors.Actions {
	[Serializable]
	internal sealed class DeleteOrRestoreStreet: IEditActionBase {

		/// <summary>
		/// The context is not used; delete true marks the street deleted, and false restores it.
		/// </summary>
		private static void Apply(bool delete, IStreetBuilder street, SessionContext context) {
			street.IsDeleted = delete;
		}

		#region public System.Boolean Delete { get; set; }

		public bool Delete { get; set; }
		#endregion
		#region public IxteMex.Api.Editors.Stubs.IStreetStub Street { get; set; }

		public IxteMex.Api.Editors.Stubs.IStreetStub Street { get; set; }
		#endregion


		#region interface IEditActionBase

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			// Yields nothing, so the sequence is empty and no entity is locked.
			yield break;
		}
		
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Street == null) {
				throw new ArgumentNullException(nameof(DeleteOrRestoreStreet) + "." + nameof(Street));
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var delete = Delete;
			// Resolves the stub to a street builder through this session's created entities and
			// the cached entities.
			var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);

			Apply(delete, street, context);
			// Registered only after the flag is set, so the cache records the updated street.
			context.CachedEntities.AddChangedStreet(street);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			// Only new-entity stubs are checked, and the cast expects them to be NewEntityStub.
			if (Street is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((IxteMex.Api.Editors.Stubs.NewEntityStub)Street, sessionNumber, actionIndex);
			}
		}
		#endregion interface IEditActionBase

		/// <summary>
		/// Shows the entity Id when Street is an IEntity, otherwise its ToString, otherwise "null".
		/// </summary>
		public override string ToString() => $"{GetType().Name}: Delete=\"{Delete}\", Street=\"{((Street as IEntity)?.Id.ToString() ?? Street?.ToString() ?? "null")}\"";

	}
}
