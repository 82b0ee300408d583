using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    /// <summary>
    /// Работа с данными доставки с отсрочкой.
    /// </summary>
    /// <param name="token">Метка обработки данных одним потоком</param>
    /// <param name="forceSave">Сохранить данные доставки немедленно</param>
    public delegate void DelayedDeliverySavingHandler(ILockedObjectsToken token, bool forceSave);
}
