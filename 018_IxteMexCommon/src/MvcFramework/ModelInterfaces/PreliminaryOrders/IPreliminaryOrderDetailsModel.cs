using System;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  /// <summary>
  /// Details of one pre-order. It must be disposed when the view closes.
  /// </summary>
  public interface IPreliminaryOrderDetailsModel : IDisposable
  {
    /// <summary>
    /// Номер предзаказа
    /// </summary>
    string Number { get; }

    /// <summary>
    /// Удален ли предзаказ
    /// </summary>
    bool Deleted { get; }

    /// <summary>
    /// Коллекция используется для печати заказов на кухне
    /// </summary>
    IReadOnlyObservableCollection<IPreliminaryOrderItemModel> ItemsLinear { get; }

    /// <summary>
    /// Время создания предзаказа
    /// </summary>
    DateTime CreateTime { get; }

    /// <summary>
    /// Сущность CS, используемая для обновления данных на сервере
    /// </summary>
    IPreliminaryOrder PreliminaryOrder { get; }
  }
}
