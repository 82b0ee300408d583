using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PriceCategories
{
  /// <summary>
  /// Price category with its server-side client category.
  /// </summary>
  public interface IPriceCategoryModel : IEntity
  {
    /// <summary>
    /// Код категории цен
    /// </summary>
    string Code { get; }

    /// <summary>
    /// Название категории цен
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Можно ли назначить категорию цен вручную
    /// </summary>
    bool AssignableManually { get; }

    /// <summary>
    /// Id категории цен
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Server-side client price category that the model wraps.
    /// </summary>
    IClientPriceCategory ClientPriceCategory { get; }
  }
}
