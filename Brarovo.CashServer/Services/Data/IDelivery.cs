using System;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Delivery order state: courier, timings, cancellation and customer contact; most members are
    /// settable.
    /// </summary>
    public interface IDelivery
    {
        /// <summary>
        /// Delivery id; not settable after creation.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Курьер.
        /// </summary>
        IUser Courier { get; set; }

        /// <summary>
        /// Данные внешнего сервиса доставок, курьер которого назначен на заказ доставки.
        /// </summary>
        IExternalCourierServiceData ExternalCourierServiceData { get; set; }

        /// <summary>
        /// Вручную ли выбран курьер, если нет, то подобран системой автоматически.
        /// </summary>
        bool IsCourierSelectedManually { get; set; }

        /// <summary>
        /// Сумма, которую должен оплатить курьер.
        /// </summary>
        decimal CourierDebtSum { get; set; }

        /// <summary>
        /// Оператор, обработавший доставку.
        /// </summary>
        IUser DeliveryOperator { get; set; }

        /// <summary>
        /// Статус доставки.
        /// </summary>
        DeliveryStatus Status { get; set; }

        /// <summary>
        /// Id исходного НАС операционного дня, к которому вообще должна была относиться доставка (результат отсечения)
        /// </summary>
        Guid? SourceId { get; set; }

        /// <summary>
        /// Id НАС доставки, в котором была разрешена доставка (если была перемещена)
        /// </summary>
        Guid? MovedToDeliveryId { get; set; }

        /// <summary>
        /// Id исходного НАС доставки (если была перемещена)
        /// </summary>
        Guid? MovedFromDeliveryId { get; set; }

        /// <summary>
        /// Id терминальной группы, в которой была разрешена доставка (если была перемещена)
        /// </summary>
        Guid? MovedToTerminalGroupId { get; set; }

        /// <summary>
        /// Id исходной терминальной группы(если была перемещена)
        /// </summary>
        Guid? MovedFromTerminalGroupId { get; set; }

        /// <summary>
        /// Доставка выполняется по гарантированному времени.
        /// </summary>
        bool? IsAsap { get; set; }

        /// <summary>
        /// Комментарий.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// Время создания заказа.
        /// </summary>
        DateTime CreateTime { get; }

        /// <summary>
        /// Время подтверждения заказа.
        /// </summary>
        DateTime? ConfirmTime { get; set; }

        /// <summary>
        /// Время окончания готовки заказа.
        /// </summary>
        DateTime? CookingFinishTime { get; set; }

        /// <summary>
        /// Время окончания упаковки заказа.
        /// </summary>
        DateTime? PackedTime { get; set; }

        /// <summary>
        /// ОЖИДАЕМОЕ время доставки (выбранное клиентом или системой).
        /// </summary>
        DateTime DeliverTime { get; set; }

        /// <summary>
        /// Время печати всех типов документов, которые печатаются в доставке.
        /// Эти типы документов выбираются на конкретном терминале в доставке.
        /// </summary>
        DateTime? PrintTime { get; set; }

        /// <summary>
        /// Время напечатанного при оплате последним счета.
        /// </summary>
        DateTime? BillDateTime { get; set; }

        /// <summary>
        /// Фактическое время доставки (время выполнения), время закрытия доставки.
        /// </summary>
        DateTime? ActualTime { get; set; }

        /// <summary>
        /// Время доставки в минутах.
        /// </summary>
        long? DeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// Время отмены заказа.
        /// </summary>
        DateTime? CancelTime { get; set; }

        /// <summary>
        /// Время окончания готовки, предсказанное системой через IPrediction.
        /// </summary>
        DateTime? PredictedCookingCompleteTime { get; set; }

        /// <summary>
        /// Время доставки, предсказанное системой через IPrediction.
        /// </summary>
        DateTime? PredictedDeliveryTime { get; set; }

        /// <summary>
        /// Актуализированное ожидаемое время доставки.
        /// </summary>
        DateTime? EstimatedTimeOfArrival { get; set; }

        /// <summary>
        /// Причина отмены заказа.
        /// </summary>
        IDeliveryCancelCause CancelCause { get; set; }

        /// <summary>
        /// Комментарий к отмене заказа
        /// </summary>
        string CancelComment { get; set; }

        /// <summary>
        /// Время последней отправки.
        /// </summary>
        DateTime? LastSendTime { get; set; }

        /// <summary>
        /// Был ли напечатан счет клиенту.
        /// </summary>
        bool BillPrinted { get; set; }

        /// <summary>
        /// Актуален ли счет для печати (для кассы).
        /// </summary>
        bool IsPrintedBillActual { get; set; }

        /// <summary>
        /// Порядковый номер печати счёта по последнему сохранённому варианту заказа
        /// </summary>
        int RepeatDeliveryBillNumber { get; set; }

        /// <summary>
        /// Id заказчика.
        /// </summary>
        Guid? CustomerId { get; set; }
        
        /// <summary>
        /// Адрес доставки.
        /// </summary>
        Address Address { get; set; }

        /// <summary>
        /// Телефон заказчика.
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// Добавочный номер телефона заказчика.
        /// </summary>
        string PhoneExtension { get; set; }

        /// <summary>
        /// Имя заказчика.
        /// </summary>
        string CustomerName { get; set; }

        /// <summary>
        /// E-mail.
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Время полного расчета по заказу.
        /// </summary>
        DateTime? CloseTime { get; set; }

        /// <summary>
        /// Есть ли проблемы с заказом.
        /// </summary>
        bool HasProblem { get; set; }

        /// <summary>
        /// Текст проблемы.
        /// </summary>
        string ProblemComment { get; set; }

        /// <summary>
        /// Оплачивать заказы с каждой позиции заказа отдельно. 
        /// </summary>
        bool SplitBetweenPersons { get; set; }

        /// <summary>
        /// Источник маркетинга.
        /// </summary>
        IMarketingSource MarketingSource { get; set; }

        /// <summary>
        /// Широта мест доставки.
        /// </summary>
        double? Latitude { get; set; }

        /// <summary>
        /// Долгота места доставки.
        /// </summary>
        double? Longitude { get; set; }

        /// <summary>
        /// Зона доставки.
        /// </summary>
        string Zone { get; set; }

        /// <summary>
        /// Порядковый номер заказа в маршруте курьера.
        /// </summary>
        int? IndexInCourierRoute { get; set; }

        /// <summary>
        /// Авторизован ли посетитель в интернет-биллинге.
        /// </summary>
        bool IsCustomerAuthorizedInBraratroBiz { get; set; }

        /// <summary>
        /// Хэш проверенных ограничений доставки по адресу
        /// </summary>
        string LastVerifiedDeliveryRestrictionsHash { get; set; }

        /// <summary>
        /// Последняя длительность доставки по умолчанию для терминала в минутах.
        /// </summary>
        long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// Данные внешнего API приложения
        /// </summary>
        string CustomApiData { get; set; }

        /// <summary>
        /// Информация о поездке курьера.
        /// </summary>
        Ride CurrentRide { get; set; }

        /// <summary>
        /// Было ли принудительное действие с ограничениями зон доставки
        /// </summary>
        bool FixedRestrictions { get; set; }
    }
}
