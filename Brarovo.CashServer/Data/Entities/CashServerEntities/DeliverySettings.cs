/*
 * Delivery settings exposed to the cash server as read-only properties. Every setter is private,
 * so values can only be assigned inside this partial class. GetSmsTemplateForEvent looks up the
 * per-event SMS settings and returns a template only when that event is present and marked for
 * sending.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using BrarovoData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using DeliveryInvoiceFormat = Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed partial class DeliverySettings : ServerEntity, IRmsAssignable<BrarovoData.DeliverySettings>
        , CashServerData.IDeliverySettings
    {
        #region DeliverySettings Members

        public TimeSpan DefaultSelfServiceDeliveryDuration { get; private set; }
        public DeliverySettingsServiceType ServiceType { get; private set; }
        public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; private set; }
        public DeliveryServicePrintTimeOption DeliveryServicePrintTimeOption { get; private set; }

        /// <summary>
        /// May be null; GetSmsTemplateForEvent then reports no template for any event.
        /// </summary>
        private DeliverySmsSendingSettings deliverySmsSendingSettings;
        public string GetSmsTemplateForEvent(DeliverySmsSendingEventType eventType)
        {
            if (deliverySmsSendingSettings == null)
                return null;

            DeliverySmsSendingSetting eventSetting;
            // Returns null both when the event has no entry and when its entry has SendSms off, so
            // callers can't tell these two cases apart.
            if (!deliverySmsSendingSettings.EventSettings.TryGetValue(eventType, out eventSetting) || !eventSetting.SendSms)
                return null;

            return eventSetting.Template;
        }

        public Guid DefaultCityId { get; private set; }
        public bool CreateSelfServiceDeliveryWithoutCustomer { get; private set; }
        public bool CreateDeliveryWithKitchenWorkload { get; private set; }
        
        /// <summary>
        /// Typed as read-only, so callers cannot add or remove cities through this property.
        /// </summary>
        public IReadOnlyCollection<CashServerData.ICity> DeliveryCities { get; private set; }
        public DeliveryStickerPrintTimeOption DeliveryStickerPrintTimeOption { get; private set; }
        public bool BeepOnDeliveriesUpdate { get; private set; }
        public bool MarketingSourceRequired { get; private set; }
        public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; private set; }
        public bool ShowTimeToCookNotification { get; private set; }
        public DeliveryInvoiceFormat DeliveryInvoiceFormat { get; private set; }
        
        public int DeliveryBillCount { get; private set; }
        public bool ProcessExternalPrepayOnAddition { get; private set; }


        #endregion
    }
}
