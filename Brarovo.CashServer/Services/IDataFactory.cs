using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Фабрика объектов данных и их конструкторов.
    /// </summary>
    public interface IDataFactory
    {
        /// <summary>
        /// Создает конструктор клиента.
        /// </summary>
        ICustomerBuilder CreateCustomer(Guid newCustomerId, string searchString = null);

        /// <summary>
        /// Создать объект доступа.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <returns>Объект доступа.</returns>
        IAuthData CreateAuthData(IUser user);

        /// <summary>
        /// Создать объект доступа.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <param name="card">Карта доступа (пропуск сотрудника).</param>
        /// <returns>Объект доступа.</returns>
        IAuthData CreateAuthData(IUser user, Card card);

        /// <summary>
        /// Создать <see cref="IAppliedPriceCategory"/>.
        /// </summary>
        /// <param name="clientPriceCategory">Ценовая категория.</param>
        /// <param name="discountCard">Дисконтная карта.</param>
        /// <param name="authCard">Карта авторизации.</param>
        /// <param name="customerId">Id выбранного гостя/клиента.</param>
        /// <returns>Примененная ценовая категория.</returns>
        IAppliedPriceCategory GetAppliedPriceCategory(
            IClientPriceCategory clientPriceCategory, IDiscountCardInfo discountCard, AuthCard authCard, Guid? customerId);

        /// <summary>
        /// Создается объект дисконтной карты.
        /// </summary>
        /// <param name="card">Номер карты.</param>
        /// <param name="ownerName">Имя пользователя</param>
        /// <param name="clientPriceCategory">Ценовая категория.</param>
        /// <param name="type">Тип скидки, которая будет применяться к карте.</param>
        /// <returns>Объект дисконтной карты.</returns>
        IDiscountCard CreateDiscountCard(
            string card, string ownerName, IClientPriceCategory clientPriceCategory, ICardDiscountType type);

        /// <summary>
        /// Создает объект параметров вывода на онлайн-кассу.
        /// </summary>
        ICashRegisterDriverParameters CreateCashRegisterDriverParameters(
            Guid deviceId, int font0Width, int font1Width, int font2Width, int? widthInDots,
            int? heightInDots, int? dpi, int marginLeft, int marginRight, int marginTop,
            int marginBottom, bool canPrintText, bool canPrintBarCode, bool canPrintLogo, bool canPrintQRCode,
            bool canPrintImage, bool canUseFontSizes, bool zeroCashOnClose,
            bool isCancellationSupported, bool isBillTaskSupported, bool needToCheckBillNumber,
            bool isRegisterStatusSupported, bool printNonFiscalPrepayCheque, bool printDetailedChequeWithPrepay,
            bool isCustomDuplicateCheckSupported, Guid? driverParametersId = null, 
            bool isBuyChequeSupported = false, bool IsMultipleMarkingCodesPerUnitSupported = false);

        /// <summary>
        /// Создает конструктор элемента заказа комбо.
        /// </summary>
        ICompoundOrderItemBuilder CreateBuilder(ICompoundOrderItem orderItem);

        /// <summary>
        /// Создает конструктор элемента заказа комбо.
        /// </summary>
        ICompoundItemComponentBuilder CreateBuilder(
            ICompoundItemComponent compoundItemComponent, IEntityBuilder parent = null);

        /// <summary>
        /// Создает конструктор продукта.
        /// </summary>
        /// <param name="orderItem">The exist entry.</param>
        /// <param name="parent">The parent builder.</param>
        /// <returns>The dish builder.</returns>
        IRootOrderItemBuilder CreateBuilder(IRootOrderItem orderItem, IEntityBuilder parent = null);
        
        /// <summary>
        /// Создает конструктор элемента документа.
        /// </summary>
        /// <param name="documentItem">Элемент документа.</param>
        /// <param name="parent">Родительский конструктор.</param>
        /// <returns>Конструктор элемента документа.</returns>
        IDocumentItemBuilder CreateBuilder(IDocumentItem documentItem, IEntityBuilder parent = null);

        /// <summary>
        /// Создает конструктор модификатора.
        /// </summary>
        /// <param name="modifier">Модификатор который надо преобразовать в строитель для дальнейшего добавления или изменения.</param>
        /// <param name="parent">Родительский конструктор.</param>
        /// <returns>Конструктор модификатора.</returns>
        IChoiceBindingEntryBuilder CreateBuilder(IChoiceBindingEntry modifier, IEntityBuilder parent = null);

        /// <summary>
        /// Создает конструктор команды.
        /// </summary>
        IRateScheduleEntryBuilder CreateBuilder(IRateScheduleEntry modifier, IEntityBuilder parent = null);

        /// <summary>
        /// Создание билдера OrderCombo.
        /// </summary>
        /// <param name="combo">OrderCombo на основе которого создается билдер.</param>
        /// <param name="parent">Родительский билдер.</param>
        IOrderComboBuilder CreateBuilder(IOrderCombo combo, IEntityBuilder parent = null);

        /// <summary>
        /// Создание билдера карты braratroCard 5.1 со скидками.
        /// </summary>
        /// <param name="info">Карта braratroCard 5.1 на основе которой создается билдер.</param>
        /// <param name="parent">Родительский билдер.</param>
        ICard51OrderInfoBuilder CreateBuilder(ICard51OrderInfo info, IEntityBuilder parent = null);

        /// <summary>
        /// Создает транзакцию для финансового провайдера.
        /// </summary>
        IBankTransactionDetails CreateBankTransactionDetails(decimal amount, string currencyCode, string initiatedAt,
            string operationKind = null, string providerTransactionId = null, string rrn = null, string authCode = null, 
            string terminalId = null, string acquirerId = null, string merchantId = null, string paymentChannel = null,
            string paymentMethod = null, string paymentSystem = null, string paymentInitiationMethod = null, Dictionary<string, string> extensions = null);

        #region Методы создания способов оплаты.

        /// <summary>
        /// Создает объект наличного способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <param name="currencyInfo">Информация о валюте.</param>
        /// <returns>Объект наличного способа оплаты.</returns>
        ICashPaymentItem CreateCashPaymentItem(Guid id, ICashPaymentType paymentType, Guid? guestId, CurrencyInfo currencyInfo = null);

        /// <summary>
        /// Создает объект безналичного с выставлением на счет способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <returns>Объект способа оплаты.</returns>
        ICreditPaymentItem CreateCreditPaymentItem(Guid id, ICreditPaymentType paymentType, Guid? guestId);
        
        /// <summary>
        /// Создает объект безналичного с выставлением на счет способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <param name="counteragentUserId">Сотрудник на которого выставляется оплата</param>
        /// <returns>Объект способа оплаты.</returns>
        ICreditPaymentItem CreateCreditPaymentItem(Guid id, ICreditPaymentType paymentType, Guid? guestId, Guid counteragentUserId);
        
        /// <summary>
        /// Создает объект безналичного со списанием способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <returns>Объект способа оплаты.</returns>
        IWriteoffPaymentItem CreateWriteoffPaymentItem(Guid id, IWriteoffPaymentType paymentType);
        
        /// <summary>
        /// Создает объект безналичного со списанием способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="authData">Данные о карте доступа.</param>
        /// <param name="reason">Причина списания.</param>
        /// <param name="ratio">Коэффициент скидки.</param>
        /// <param name="authorizationUser">Пользователь, который выставил данную скидку</param>
        /// <returns>Объект способа оплаты.</returns>
        IWriteoffPaymentItem CreateWriteoffPaymentItem(
            Guid id, IWriteoffPaymentType paymentType, IAuthData authData, string reason, int? ratio, IUser authorizationUser);
        
        /// <summary>
        /// Создает объект внешнего способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <param name="customData">Данные на понимание регистратора.</param>
        /// <returns>Объект способа оплаты.</returns>
        IExternalPaymentItem CreateExternalPaymentItem(
            Guid id, IExternalPaymentType paymentType, Guid? guestId, string customData = null);

        /// <summary>
        /// Создает объект способа оплаты braratroCard 5.1.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="authorizationData">Данные авторизации, если операция по истории выполняется в отрыве от блокировки активного заказа.</param>
        /// <returns>Объект нового способа оплаты.</returns>
        Data.BraratroCard51.IBraratroCard51PaymentItem CreateBraratroCard51PaymentItem(
            Guid id, IBraratroCard51PaymentType paymentType, Data.BraratroCard51.AuthorizationData authorizationData = null);

        /// <summary>
        /// Создает объект способа оплаты "Ваучеры".
        /// </summary>
        /// <param name="id">Идентификатор записи в базе.</param>
        /// <param name="paymentType">Тип оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <param name="count">Количество ваучеров.</param>
        /// <returns>Созданный способ оплаты "Ваучеры".</returns>
        IVoucherPaymentItem CreateVoucherPaymentItem(Guid id, IVoucherPaymentType paymentType, Guid? guestId, int count = 1);

        /// <summary>
        /// Создает объект безналичного способа оплаты.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="paymentType">Тип способа оплаты.</param>
        /// <param name="guestId">Идентификатор гостя, к которому относится данный способ оплаты.</param>
        /// <param name="cardNumber">Номер карты, по которой была проведена оплата.</param>
        /// <param name="customData">Данные на понимание регистратора.</param>
        /// <param name="cardType">Тип карты.</param>
        /// <returns>Объект способа оплаты.</returns>
        IPaymentItem CreateCardPaymentItem(Guid id, INonCashPaymentType paymentType, Guid? guestId, string cardNumber, string customData, string cardType = null);

        /// <summary>
        /// Создает объект внешней авторизованной безналичной оплаты.
        /// </summary>
        IPaymentItem CreateExternalNonCashPaymentItem(Guid id, INonCashPaymentType paymentType,
            IExternalPaymentItemAdditionalData additionalData);
        
        #endregion Методы создания способов оплаты.

        /// <summary>
        /// Создает настройки фискального регистратора.
        /// </summary>
        ExternalCashRegisterSettings CreateCashRegisterSettings(
            bool autorun, string friendlyName, string factoryCode, string description,
            IEnumerable<ExternalDeviceSetting> settings, ExternalDeviceNumberSetting font0Width, 
            ExternalDeviceCustomEnumSetting ofdProtocolVersion, IEnumerable<FiscalRegisterTaxItem> fiscalRegisterTaxItems,
            IEnumerable<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems);

        /// <summary>
        /// Создает настройки весов.
        /// </summary>
        ExternalDeviceSettings CreateScaleSettings(
            bool autorun, string friendlyName, string factoryCode, string description,
            IEnumerable<ExternalDeviceSetting> settings);
    }
}
