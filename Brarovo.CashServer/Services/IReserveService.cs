using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;

namespace Brarovo.CashServer.Services {
  /// <summary> Объекты для работы с резервом/банкетом </summary>
  public interface IReserveService {
    /// <summary> Метод поиска любого резерва, который не соответствует переданному, по времени пересечения и пересече с любым из столов </summary>
    /// <param name="start"> Время начала резерва </param>
    /// <param name="end"> Окончание резерва </param>
    /// <param name="tables"> Список столов, для проверки на пересечения </param>
    /// <param name="checkedReserveId"> Идентификатор проверяемого резерва, который исключается из поиска </param>
    /// <returns> Найденная резервация (банкет) </returns>
    IReserveEntity FindIntersection(System.DateTime start, System.DateTime end, TablesList tables, System.Guid checkedReserveId);

    /// <summary> Создать резервацию </summary>
    /// <param name="customer"> Клиент, для которого создается резервация </param>
    /// <param name="dateTime"> Дата и время резервации </param>
    /// <returns> Строитель резервации </returns>
    ILockHolder<IReserveBuilder> CreateReserve(ICustomer customer, System.DateTime dateTime);

    /// <summary> Создать банкет </summary>
    /// <param name="customer"> Клиент, для которого создается банкет </param>
    /// <param name="dateTime"> Дата и время резервации </param>
    /// <returns> Строитель резервации </returns>
    ILockHolder<IReserveBuilder> CreateBanquet(ICustomer customer, System.DateTime dateTime);

    /// <summary> Создать банкет </summary>
    /// <param name="customer"> Клиент, для которого создается банкет </param>
    /// <param name="dateTime"> Дата и время резервации </param>
    /// <param name="guestCount"> </param>
    /// <returns> Строитель резервации </returns>
    ILockHolder<IReserveBuilder> CreateBanquet(ICustomer customer, System.DateTime dateTime, int guestCount);

    /// <summary> Восстановить резервацию - перевести в состояние Pending - ожидающая </summary>
    /// <param name="reserve"> Резервация для восстановления </param>
    bool Recover(IReserveEntity reserve);

    /// <summary> Удалить резервацию </summary>
    /// <param name="reserve"> Резервация для удаления </param>
    /// <param name="cancelCause"> Причина удаления, вводится пользователем </param>
    /// <param name="token"></param>
    void Delete(IReserveEntity reserve, ReserveCancelCause cancelCause, ILockedObjectsToken token);

    /// <summary> Отметить пришедшую резервацию </summary>
    void SetGuestCame(IReserveEntity reserve, ILockedObjectsToken token);

    /// <summary> Установить кол-во гостей в резервации, изменяет сумму по депозиту в привязанном заказе. </summary>
    /// <param name="reserve"></param>
    /// <param name="guestCount"> Количество гостей </param>
    /// <param name="token"></param>
    void SetGuestCount(IReserveEntity reserve, int guestCount, ILockedObjectsToken token);

    /// <summary> Привязать столы </summary>
    void SetTables(IReserveEntity reserve, TablesList tables, ILockedObjectsToken token);

    /// <summary> Привязать заказ </summary>
    void SetLinkedOrder(IReserveEntity reserve, IBaseOrder order, ILockedObjectsToken token);

    /// <summary> Отвязать привязанный к резервации заказ </summary>
    void DetachRelatedOrder(IReserveBuilder reserve, ILockedObjectsToken token);
  }
}
