using System;
using System.Linq;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed partial class DeliverySettings
    {
        /// <summary>
        /// Takes the delivery settings from the office server's ones; cities are resolved by id.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.DeliverySettings source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            DefaultSelfServiceDeliveryDuration = TimeSpan.FromMinutes(source.DefaultSelfServiceDeliveryDurationInMinutes);
            ServiceType = source.ServiceType;
            DeliveryBillPrintTimeOption = source.DeliveryBillPrintTimeOption;
            DeliveryServicePrintTimeOption = source.DeliveryServicePrintTimeOption;
            deliverySmsSendingSettings = cache.GetServerEntityForIfNotNull<DeliverySmsSendingSettings, Brarovo.Data.DeliverySmsSendingSettings>(source.SmsSendingSettings);
            DefaultCityId = source.DefaultCity.GetValueOrDefault();
            CreateSelfServiceDeliveryWithoutCustomer = source.CreateSelfServiceDeliveryWithoutCustomer;
            CreateDeliveryWithKitchenWorkload = source.CreateDeliveryWithKitchenWorkload;
            DeliveryCities = source.DeliveryCities == null
                ? Array.Empty<ICity>()
                : source.DeliveryCities.Select(id => (ICity)cache.GetServerEntityFor<City>(id)).ToList();
            DeliveryStickerPrintTimeOption = source.DeliveryStickerPrintTimeOption;
            BeepOnDeliveriesUpdate = source.BeepOnDeliveriesUpdate;
            MarketingSourceRequired = source.MarketingSourceRequired;
            DeliveryPaymentTimeOption = source.DeliveryPaymentTimeOption;
            ShowTimeToCookNotification = source.ShowTimeToCookNotification;
            DeliveryInvoiceFormat = source.DeliveryInvoiceFormat == Brarovo.Data.DeliveryInvoiceFormat.A4 ? DeliveryInvoiceFormat.A4
                : source.DeliveryInvoiceFormat == Brarovo.Data.DeliveryInvoiceFormat.ROLL ? DeliveryInvoiceFormat.Roll
                : DeliveryInvoiceFormat.Default;
            DeliveryBillCount = source.DeliveryBillCount;
            ProcessExternalPrepayOnAddition = source.ProcessExternalPrepayOnAddition;
        }
    }
}
