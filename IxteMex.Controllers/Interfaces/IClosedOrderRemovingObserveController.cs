using System;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контролер для наблюдения за закрытыми заказами на предмет возможного их удаления.
    /// </summary>
    public interface IClosedOrderRemovingObserveController : IDisposable
    {
        /// <summary>
        /// Отключает наблюдение за закрытыми заказами до момента освобождения.
        /// </summary>
        /// <returns>Объект, при освобождении которого наблюдение возобновляется.</returns>
        IDisposable DisableObserving();
    }
}
