using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// Инфо о группе позиций заказов для оплаты
  /// </summary>
  public interface ISplitByDishInfo: ISplitInfoBase
  {
    /// <summary>
    /// Позиции группы
    /// </summary>
    IReadOnlyCollection<OrderEntryInfo> Entries { get; }
  }
}
