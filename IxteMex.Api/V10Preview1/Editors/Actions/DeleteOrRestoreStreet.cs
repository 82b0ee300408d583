extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  /// <summary>
  /// Edit step that sets a delivery street's deleted flag; the same step deletes when Delete is
  /// true and restores when it is false.
  /// </summary>
  [Serializable]
  sealed class DeleteOrRestoreStreet : IEditActionBase
  {
    public bool Delete { get; set; }

    [CanBeNull]
    public IStreetStub Street { get; set; }

    string IEditActionBase.Description => GetType().Name;

    /// <summary>
    /// No order is involved, so nothing is locked for this step.
    /// </summary>
    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      yield break;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Array.Empty<Permission>(); }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if (Street == null)
        throw new ArgumentNullException($"{nameof(DeleteOrRestoreStreet)}.{nameof(Street)}");
    }

    static void Apply(bool delete, [NotNull] IStreetBuilder street, SessionContext context)
    {
      // The flag is set rather than toggled, so repeating the step with the same Delete value
      // leaves the street as it was.
      street.IsDeleted = delete;
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int /*id*/, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      var delete = Delete;
      // Unlike the order steps, no state or license check runs before the flag is written.
      var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);
      Apply(delete, street, context);
      context.CachedEntities.AddChangedStreet(street);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      // Only a street created in this session is checked; an existing street is not checked here.
      if (Street is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
    }

    public override string ToString() => $"{GetType().Name}: Delete=\"{Delete}\", Street=\"{((Street as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Street?.ToString() ?? "null")}\"";
  }
}
