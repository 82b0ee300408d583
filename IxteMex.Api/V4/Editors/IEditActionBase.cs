extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
namespace IxteMex.Api.V4.Editors
{
  using System.Collections.Generic;

  using Brarovo.CashServer.Services.Data.Facade;

  /// <summary>
  /// An order-editing action: its entities are locked, its arguments checked, then its changes
  /// written in a transaction.
  /// </summary>
  internal interface IEditActionBase
  {
    /// <summary>
    /// Ids of the entities to lock for this action.
    /// </summary>
    IEnumerable<System.Guid> GetLockableEntitiesIds();

    void PreCheckArguments( SessionContext context );

    void CheckEntityStubs( int sessionNumber, int actionIndex );

    /// <summary>
    /// Записывает изменения в транзакции.
    /// В createdEntities: номер действия и возвращённая сущность (для Create actions)
    /// </summary>
    /// <param name="actionIndex">Номер действия (для логирования)</param>
    void WriteChanges( SessionContext context,
                       IDictionary<int, object> createdEntities,
                       IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities,
                       int actionIndex );
  }
}
