/*
 * Holds delivery settings: SMS notification templates, two default durations, a service type,
 * several flags, and payment and bill-print timing options. GetObjectData stores each of the nine
 * properties under a key equal to its name, and the private constructor reads the same nine keys
 * back. Both lists must change together, since a key missing on load makes GetValue throw
 * SerializationException.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	[Serializable]
	internal sealed class DeliverySettings : IDeliverySettings, ISerializable
	{
		public DeliverySettings()
		{
		}

		/// <summary>
		/// Stored as part of the object graph, so DeliverySmsNotificationTemplates must be
		/// serializable for serialization of these settings to succeed.
		/// </summary>
		[NotNull]
		public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }

		/// <summary>
		/// TimeSpan is a value type, so it is stored by value; a zero duration round-trips as zero,
		/// not as a missing value.
		/// </summary>
		public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }

		public DeliverySettingsServiceType ServiceType { get; set; }

		[UsedImplicitly]
		public bool BeepOnDeliveriesUpdate { get; set; }

		[UsedImplicitly]
		public bool MarketingSourceRequired { get; set; }

		public TimeSpan DefaultDeliveryDuration { get; set; }

		[UsedImplicitly]
		public bool ProcessExternalPrepayOnAddition { get; set; }

		[UsedImplicitly]
		public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }

		[UsedImplicitly]
		public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("SmsNotificationTemplates", SmsNotificationTemplates);
			info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
			// ServiceType and the two option values are boxed as their own types, and the
			// constructor's casts expect exactly those types back.
			info.AddValue("ServiceType", ServiceType);
			info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
			info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
			info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
			info.AddValue("ProcessExternalPrepayOnAddition", ProcessExternalPrepayOnAddition);
			info.AddValue("DeliveryPaymentTimeOption", DeliveryPaymentTimeOption);
			info.AddValue("DeliveryBillPrintTimeOption", DeliveryBillPrintTimeOption);
		}

		/// <summary>
		/// Called by the formatter with the data that GetObjectData produced.
		/// </summary>
		private DeliverySettings(SerializationInfo info, StreamingContext context)
		{
			SmsNotificationTemplates = (DeliverySmsNotificationTemplates)info.GetValue("SmsNotificationTemplates", typeof(DeliverySmsNotificationTemplates));
			// Both durations come back with their full tick count, so 90 minutes written is 90
			// minutes read.
			DefaultSelfServiceDeliveryDuration = (TimeSpan)info.GetValue("DefaultSelfServiceDeliveryDuration", typeof(TimeSpan));
			ServiceType = (DeliverySettingsServiceType)info.GetValue("ServiceType", typeof(DeliverySettingsServiceType));
			BeepOnDeliveriesUpdate = (bool)info.GetValue("BeepOnDeliveriesUpdate", typeof(bool));
			MarketingSourceRequired = (bool)info.GetValue("MarketingSourceRequired", typeof(bool));
			DefaultDeliveryDuration = (TimeSpan)info.GetValue("DefaultDeliveryDuration", typeof(TimeSpan));
			ProcessExternalPrepayOnAddition = (bool)info.GetValue("ProcessExternalPrepayOnAddition", typeof(bool));
			DeliveryPaymentTimeOption = (DeliveryPaymentTimeOption)info.GetValue("DeliveryPaymentTimeOption", typeof(DeliveryPaymentTimeOption));
			DeliveryBillPrintTimeOption = (DeliveryBillPrintTimeOption)info.GetValue("DeliveryBillPrintTimeOption", typeof(DeliveryBillPrintTimeOption));
		}
	}
}
