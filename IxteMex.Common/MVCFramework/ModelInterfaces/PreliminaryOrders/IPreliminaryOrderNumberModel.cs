using System;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.PreliminaryOrders
{
  /// <summary>
  /// Pre-order number entry keyed by Guid, for the pre-order list.
  /// </summary>
  public interface IPreliminaryOrderNumberModel : IWithId<Guid>
  {
    /// <summary>
    /// Номер предзаказа
    /// </summary>
    string Number { get; }

    /// <summary>
    /// Сущность CS, используемая для обновления данных на сервере
    /// </summary>
    IPreliminaryOrder PreliminaryOrder { get; }
  }
}
