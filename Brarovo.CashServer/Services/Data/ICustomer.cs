using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Customer record; inherits the local revision and deleted flag from common entity data.
    /// </summary>
    public interface ICustomer : ICommonEntityData
    {
        /// <summary>
        /// Имя заказчика/получателя заказа
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Фамилия заказчика
        /// </summary>
        string Surname { get; }

        /// <summary>
        /// Ник
        /// </summary>
        string Nick { get; }

        /// <summary>
        /// Комментарий
        /// </summary>
        string Comment { get; }

        /// <summary>
        /// Собственно номер карты, чтобы клиент не его не выспрашивал у каждого официанта
        /// </summary>
        string CardNumber { get; }

        /// <summary>
        /// Источник информации о ресторане (для статистики ресторан).
        /// </summary>
        IMarketingSource MarketingSource { get; }

        /// <summary>
        /// Адреса доставки
        /// </summary>
        IReadOnlyList<Address> Addresses { get; }

        /// <summary>
        /// Телефоны
        /// </summary>
        IReadOnlyList<Phone> Phones { get; }

        /// <summary>
        /// E-mail адреса
        /// </summary>
        IReadOnlyList<Email> Emails { get; }

        /// <summary>
        /// Юридическое лицо
        /// </summary>
        Counteragent Counteragent { get; }

        /// <summary>
        /// Контрагент.
        /// </summary>
        IUser LinkedCounteragent { get; }

        /// <summary>
        /// Customer id in the online billing service.
        /// </summary>
        Guid BraratroBizId { get; }

        /// <summary>
        /// Blacklist flag; the reason is stored separately.
        /// </summary>
        bool InBlackList { get; }

        /// <summary>
        /// Reason text, meaningful when the customer is blacklisted.
        /// </summary>
        string BlackListReason { get; }

        /// <summary>
        /// Null when the creation date is unknown.
        /// </summary>
        DateTime? DateCreated { get; }

        /// <summary>
        /// Null when no order date is recorded.
        /// </summary>
        DateTime? LastOrderDate { get; }

        /// <summary>
        /// Null when no birth date is given.
        /// </summary>
        DateTime? BirthDate { get; }

        /// <summary>
        /// Customer gender.
        /// </summary>
        Gender Gender { get; }

        /// <summary>
        /// Рассылка push-уведомления о статусе заказа через АПИ
        /// </summary>
        bool ReceivesOrderStatusNotifications { get; }

        /// <summary>
        /// Рассылка push-уведомления о системе лояльности (бонусы, статусы и т.д.)
        /// </summary>
        bool ReceivesLoyaltySystemNotifications { get; }

        /// <summary>
        /// Рассылка push-уведомления о различных событиях влияющих на систему лояльности.
        /// </summary>
        bool ReceivesPromotionalNotifications { get; }

        /// <summary>
        /// Nullable, so consent can be given, refused or not yet asked.
        /// </summary>
        bool? PersonalDataConsent { get; }
        /// <summary>
        /// Status of personal data processing.
        /// </summary>
        PersonalDataStatus PersonalDataStatus { get; }
        /// <summary>
        /// Consent and processing periods each have a start and end; any bound may be null.
        /// </summary>
        DateTime? ConsentDateFrom { get; }
        DateTime? ConsentDateTo { get; }
        DateTime? ProcessingDateFrom { get; }
        DateTime? ProcessingDateTo { get; }
    }

    /// <summary>
    /// Customer entity that can produce a builder for editing.
    /// </summary>
    public interface ICustomerEntity : ICommonEntity, ICustomer
    {
        /// <summary>
        /// Returns a builder to create a changed customer.
        /// </summary>
        Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder CreateBuilder();
    }
}
