using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services {
  /// <summary> Сервис обработки заказанных услуг </summary>
  public interface IServiceOrderItemProcessor {
    /// <summary> Проверяет новую заказанную услугу в составе заказа на возможность добавления в текущий заказ </summary>
    /// <exception cref="CommandProcessingException"> при невыполнении требований ограничений</exception>
    /// <param name="dish"> </param>
    /// <param name="order"> заказ, в котором нужно проверить товар </param>
    void ValidateOrder(IProduct dish, IBaseOrder order);

    /// <summary> Отмена заказанной услуги </summary>
    void Cancel(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token);

    /// <summary> Выполнение заказанной услуги </summary>
    void Process(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, System.Guid sessionId);

    /// <summary> Изменение статуса заказанной услуги </summary>
    void SetStatus(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ServiceOrderItemState value, ILockedObjectsToken token);
  }
}
