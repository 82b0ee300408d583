/*
 * Delivery configuration read by the cash server: default self-service duration, per-event SMS
 * templates, service type, bill, invoice, sticker and payment timing options, default city and
 * delivery cities, and several behaviour flags. Every member is read-only, and the only method
 * looks up an SMS template.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDeliverySettings : IServerEntity
    {
        TimeSpan DefaultSelfServiceDeliveryDuration { get; }
        /// <summary>
        /// Takes the event kind as input, so each DeliverySmsSendingEventType can have its own
        /// template.
        /// </summary>
        string GetSmsTemplateForEvent(DeliverySmsSendingEventType eventType);
        bool BeepOnDeliveriesUpdate { get; }
        DeliverySettingsServiceType ServiceType { get; }
        bool CreateSelfServiceDeliveryWithoutCustomer { get; }
        bool CreateDeliveryWithKitchenWorkload { get; }
        DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; }
        bool MarketingSourceRequired { get; }
        DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; }
        bool ShowTimeToCookNotification { get; }
        /// <summary>
        /// Only the default city's Id is held here, while DeliveryCities holds full ICity entities.
        /// </summary>
        Guid DefaultCityId { get; }
        IReadOnlyCollection<ICity> DeliveryCities { get; }
        DeliveryInvoiceFormat DeliveryInvoiceFormat { get; }
        int DeliveryBillCount { get; }
        bool ProcessExternalPrepayOnAddition { get; }

        DeliveryServicePrintTimeOption DeliveryServicePrintTimeOption { get; }

        DeliveryStickerPrintTimeOption DeliveryStickerPrintTimeOption { get; }
    }
}
