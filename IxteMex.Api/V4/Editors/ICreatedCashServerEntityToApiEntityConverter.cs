extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
namespace IxteMex.Api.V4.Editors
{
  using System;
  using System.Collections.Generic;

  using Brarovo.CashServer.Services.Data.Facade;
  using Brarovo.Framework.Data;

  using V4Data = IxteMex.Api.V4.Data;

  /// <summary>
  /// Конвертер cash server entity в api entity для сущностей, появляющихся при создании объектов через PersistEntityDraftAction
  /// </summary>
  internal interface ICreatedCashServerEntityToApiEntityConverter
  {
    /// <summary>
    /// The cache maps ids to API entities; the result is built from changedEntities.
    /// </summary>
    IxteMexApiV4::IxteMex.Api.V4.Data.Common.IEntity ConvertIfExists(
      IDictionary<Guid, IxteMex.Api.Data.Entity> cache, IEnumerable<IEntity> changedEntities);
  }
}
