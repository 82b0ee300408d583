using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  /// <summary>
  /// Pre-order entry in a list. ProductNamesSearchList holds the names matched when searching.
  /// </summary>
  public interface IPreliminaryOrderModel : IEntity
  {
    /// <summary>
    /// Номер предзаказа
    /// </summary>
    string Number { get; }

    /// <summary>
    /// Строковое представление посуды в предзаказе
    /// </summary>
    string ProductListStringView { get; }

    /// <summary>
    /// Поисковые данные в предзаказе
    /// </summary>
    ICollection<string> ProductNamesSearchList { get; }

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
