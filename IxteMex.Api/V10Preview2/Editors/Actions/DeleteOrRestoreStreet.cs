extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
  using System.Collections.Generic;
  using Brarovo.CashServer.Services.EntityBuilders.Common;
  using Brarovo.Data;
  using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
  using IxteMexApiV10::IxteMex.Api.UI;

  /// <summary>
  /// Sets or clears the deleted mark on a street; the same action both deletes and restores,
  /// depending on Delete.
  /// </summary>
  [System.Serializable]
  internal sealed class DeleteOrRestoreStreet : IEditActionBase
  {
    public bool Delete { get; set; }

    public IStreetStub Street { get; set; }

    string IEditActionBase.Description => GetType().Name;

    /// <summary>
    /// Streets take no locks, unlike the order actions.
    /// </summary>
    IEnumerable<System.Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      yield break;
    }

    IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions() => new Brarovo.Data.Permission[0];

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if (Street == null)
        throw new System.ArgumentNullException($"{nameof(DeleteOrRestoreStreet)}.{nameof(Street)}");
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      // Delete = true marks the street deleted, false restores it; setting the value it already
      // has still records the street as changed.
      bool markDeleted = Delete;
      var street = EditSessionWriter.GetStreet(createdEntities, context.CachedEntities, Street);

      Apply(markDeleted, street, context);

      // Without this the flag change is not persisted.
      context.CachedEntities.AddChangedStreet(street);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      // An existing street is not checked here; GetStreet resolves it while changes are written.
      if (Street is INewEntityStub)
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Street, sessionNumber, actionIndex);
    }

    private static void Apply(bool delete, IStreetBuilder street, SessionContext context)
    {
      street.IsDeleted = delete;
    }

    public override string ToString()
    {
      return $"{GetType().Name}: Delete=\"{Delete}\", Street=\"{(Street as IxteMexApiV10::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Street?.ToString() ?? "null"}\"";
    }
  }
}
