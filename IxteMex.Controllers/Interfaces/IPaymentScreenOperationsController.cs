using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Дополнительные операции экрана оплаты заказа.
    /// </summary>
    public interface IPaymentScreenOperationsController
    {
        /// <summary>
        /// Показывает попап с предоплатами.
        /// </summary>
        /// <param name="model">Модель экрана оплаты.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="modelUpdate">Делегат обновления модели экрана оплаты.</param>
        /// <param name="showGuestPrepays">Отображать ли в попапе предоплаты каждого гостя.</param>
        void ShowPrepayPopup(IPaymentScreenModel model, ILockedObjectsToken token,
            Action<IBaseOrderEntity> modelUpdate, bool showGuestPrepays = false);

        /// <summary>
        /// Показывает попап с пожертвованиями.
        /// </summary>
        /// <param name="model">Модель экрана оплаты.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="modelUpdate">Делегат обновления модели экрана оплаты.</param>
        void ShowDonationPopup(IPaymentScreenModel model, ILockedObjectsToken token,
            Action modelUpdate);

        /// <summary>
        /// Создает модель доставки в заказе.
        /// </summary>
        /// <param name="model">Модель экрана оплаты.</param>
        IDeliveryModel CreateDeliveryModel(IPaymentScreenModel model);

        /// <summary>
        /// Удалить платеж синхронно.
        /// </summary>
        /// <param name="model">Модель экрана оплаты.</param>
        /// <param name="paymentItem">Платеж.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        /// <param name="needCheckPermission">Нужно ли выполнять проверку прав пользователя.</param>
        void RemovePaymentItemSync(IPaymentScreenModel model, IPaymentItem paymentItem, ILockedObjectsToken token, bool needCheckPermission = true);

        /// <summary>
        /// Удалить платеж асинхронно.
        /// </summary>
        /// <param name="model">Модель экрана оплаты.</param>
        /// <param name="paymentItem">Платеж.</param>
        /// <param name="token">Токен блокировок объектов.</param>
        void RemovePaymentItemAsync(IPaymentScreenModel model, IPaymentItem paymentItem, ILockedObjectsToken token);

        /// <summary>
        /// Удаляет платеж без выполнения каких либо проверок
        /// </summary>
        /// <param name="model">Модель экрана оплаты</param>
        /// <param name="item">Платеж</param>
        void RemovePaymentItemWithoutChecks(IPaymentScreenModel model, IPaymentItem item);
    }
}
