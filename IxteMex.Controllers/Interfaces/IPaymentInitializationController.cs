using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using DeliveryAdditionalPaymentData = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries.DeliveryAdditionalPaymentData;

namespace IxteMex.Controllers.Interfaces
{
    /// <summary>
    /// Контроллер для управления инициализацией платежей.
    /// </summary>
    public interface IPaymentInitializationController
    {
        /// <summary>
        /// Проводит процесс инициализации платежа.
        /// </summary>
        /// <param name="paymentItem">Платеж (строка оплаты).</param>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="paymentCreationPath">Путь создания платежа.</param>
        /// <param name="force">Игнорировать ли проверки.</param>
        /// <param name="interactive">Может ли быть интерактивная работа с пользователем.</param>
        /// <param name="card">Карта гостя.</param>
        /// <returns>Успешно ли прошла инициализация платежа.</returns>
        bool ProcessInitializablePayment(
            IPaymentItem paymentItem, IBaseOrderBuilder orderBuilder, PaymentCreationPath paymentCreationPath, bool force, bool interactive,
            ICardInfo card = null);
        /// <summary>
        /// Выполняет инициализацию платежа ваучером.
        /// </summary>
        /// <param name="voucherPaymentItem">Платеж ваучером.</param>
        /// <param name="order">Заказ.</param>
        bool InitializeVoucherPaymentItem(IVoucherPaymentItem voucherPaymentItem, IBaseOrder order);
        /// <summary>
        /// Выполняет инициализацию платежа с карты braratroCard5.1.
        /// </summary>
        /// <param name="braratroCard51PaymentItem">Платеж с карты braratroCard5.1.</param>
        /// <param name="order">Информация о заказе.</param>
        bool InitializeBraratroCard51PaymentItem(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrderBuilder order);

        /// <summary>
        /// Выполняет редактирование платежа braratroCard5.1.
        /// </summary>
        /// <param name="braratroCard51PaymentItem">Платеж с карты braratroCard5.1.</param>
        /// <param name="order">Информация о заказе.</param>
        bool EditBraratroCard51PaymentItem(IBraratroCard51PaymentItem braratroCard51PaymentItem, IBaseOrder order);

        /// <summary>
        /// Выполняет инициализацию внешнего платежа.
        /// </summary>
        /// <param name="externalPaymentItem">Внешний платеж.</param>
        /// <param name="order">Информация о заказе.</param>
        bool InitializeExternalPaymentItem(IExternalPaymentItem externalPaymentItem, IBaseOrder order);

        /// <summary>
        /// Инициализация внутреннего долга.
        /// </summary>
        /// <param name="paymentItem">Внутренний долг.</param>
        /// <param name="deliveryAdditionalPaymentData">Доп. инфо сценария выполнения доп. платежа в доставке.</param>
        /// <param name="order">Заказ.</param>
        bool InitializeCreditPaymentItem(ICreditPaymentItem paymentItem, DeliveryAdditionalPaymentData deliveryAdditionalPaymentData, IBaseOrder order);

        /// <summary>
        /// Инициализация списания.
        /// </summary>
        /// <param name="paymentItem">Списание.</param>
        /// <param name="order">Заказ.</param>
        bool InitializeWriteoffPaymentItem(IWriteoffPaymentItem paymentItem, IBaseOrder order);

        /// <summary>
        /// Выбирает пользователя в качестве контрагента для платежа внутреннего долга.
        /// </summary>
        /// <param name="creditPaymentType">Внуренний долг.</param>
        UserSelectionResult GetCreditPaymentCounteragent(ICreditPaymentType creditPaymentType);
    }
}
