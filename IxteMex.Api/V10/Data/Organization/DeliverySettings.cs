/*
 * Groups delivery options into one serializable object: SMS templates, default durations for
 * normal and self-service delivery, service type, flags, and when payment and bill printing
 * happen. GetObjectData stores the nine properties under keys named after them, and the private
 * constructor restores them by the same keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Organization;


namespace IxteMex.Api.V10.Data.Organization
{
    [Serializable]
	sealed class DeliverySettings : IDeliverySettings
	{
		/// <summary>
		/// The parameterless constructor leaves every property at its default: zero durations,
		/// false flags and default values for the rest.
		/// </summary>
		public DeliverySettings()
		{
		}

		public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }
		/// <summary>
		/// TimeSpan is a struct, so it is boxed on write and unboxed on read; it is never null, and
		/// an unset duration is zero.
		/// </summary>
		public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }
		public DeliverySettingsServiceType ServiceType { get; set; }
		public bool BeepOnDeliveriesUpdate { get; set; }
		public bool MarketingSourceRequired { get; set; }
		public TimeSpan DefaultDeliveryDuration { get; set; }
		public bool ProcessExternalPrepayOnAddition { get; set; }
		public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }
		public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

		#region Serialization

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

            // Each key is the property's own name. Keeping the names identical on both sides is
            // what lets the constructor below find the values.
            info.AddValue("SmsNotificationTemplates", SmsNotificationTemplates);
            info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
            info.AddValue("ServiceType", ServiceType);
            info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
            info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
            info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
            info.AddValue("ProcessExternalPrepayOnAddition", ProcessExternalPrepayOnAddition);
            info.AddValue("DeliveryPaymentTimeOption", DeliveryPaymentTimeOption);
            info.AddValue("DeliveryBillPrintTimeOption", DeliveryBillPrintTimeOption);
        }

		/// <summary>
		/// Each bool and TimeSpan is unboxed by a direct cast, so a null entry for any of them
		/// throws instead of falling back to a default. A missing key makes GetValue throw before
		/// the cast is reached.
		/// </summary>
		private DeliverySettings(SerializationInfo info, StreamingContext context)
		{
            SmsNotificationTemplates = (DeliverySmsNotificationTemplates)info.GetValue("SmsNotificationTemplates", typeof(DeliverySmsNotificationTemplates));
            DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
		    ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
		    BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
		    MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
		    DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
		    ProcessExternalPrepayOnAddition = (bool)info.GetValue("ProcessExternalPrepayOnAddition", typeof(bool));
		    DeliveryPaymentTimeOption = (DeliveryPaymentTimeOption)info.GetValue("DeliveryPaymentTimeOption", typeof(DeliveryPaymentTimeOption));
		    DeliveryBillPrintTimeOption = (DeliveryBillPrintTimeOption)info.GetValue("DeliveryBillPrintTimeOption", typeof(DeliveryBillPrintTimeOption));
        }

		#endregion
	}
}
