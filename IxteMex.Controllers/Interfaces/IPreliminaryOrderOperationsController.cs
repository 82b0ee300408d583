using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер операций с предварительными заказами.
    /// </summary>
    public interface IPreliminaryOrderOperationsController
    {
        /// <summary>
        /// Конвертирует предварительный заказ в рабочий и переходит на экран рабочего заказа.
        /// </summary>
        /// <param name="preliminaryOrder">Предварительный заказ.</param>
        void ConvertPreliminaryOrderAndNavigate(IPreliminaryOrder preliminaryOrder);

        /// <summary>
        /// Конвертирует предварительный заказ в рабочий и не переходит на экран рабочего заказа.
        /// </summary>
        /// <param name="preliminaryOrder">Предварительный заказ.</param>
        /// <param name="targetOrder">Целевой заказ.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void ConvertPreliminaryOrder(IPreliminaryOrder preliminaryOrder, IOrderModel targetOrder, ILockedObjectsToken token);
    }
}
