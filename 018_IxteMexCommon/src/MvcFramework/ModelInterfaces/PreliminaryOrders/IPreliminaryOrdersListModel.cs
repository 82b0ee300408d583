using System;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  /// <summary>
  /// List of pre-orders. It must be disposed when the view closes.
  /// </summary>
  public interface IPreliminaryOrdersListModel : IDisposable
  {
    /// <summary>
    /// Настройки страницы для отображения списка предзаказов
    /// </summary>
    bool ShowPreliminaryOrdersList { get; }

    /// <summary>
    /// Коллекция выбранных операций из архива
    /// </summary>
    IReadOnlyObservableCollection<IPreliminaryOrderNumberModel> PreliminaryOrders { get; }
  }
}
