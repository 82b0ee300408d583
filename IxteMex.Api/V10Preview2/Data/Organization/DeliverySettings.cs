/*
 * Holds delivery configuration: SMS templates, default durations for courier and self-service
 * delivery, the service type, several on/off switches, and the moments for payment and bill
 * printing. GetObjectData writes all nine properties under keys equal to their names, and the
 * private constructor restores them from the same keys, so the two lists must be kept in step when
 * a setting is added. Enum and TimeSpan values are stored boxed and unboxed by the casts on read.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class DeliverySettings : IDeliverySettings, ISerializable
	{
		#region Public properties

		/// <summary>
		/// Written as a single nested object, so its contents are serialized by its own type rather
		/// than here.
		/// </summary>
		public DeliverySmsNotificationTemplates SmsNotificationTemplates { get; set; }
		
		public TimeSpan DefaultSelfServiceDeliveryDuration { get; set; }
		
		public DeliverySettingsServiceType ServiceType { get; set; }
		
		public bool BeepOnDeliveriesUpdate { get; set; }
		
		public bool MarketingSourceRequired { get; set; }

		public TimeSpan DefaultDeliveryDuration { get; set; }

		public bool ProcessExternalPrepayOnAddition { get; set; }

		/// <summary>
		/// The property shares its name with its enum type; in the constructor's cast and typeof,
		/// the name resolves to the type.
		/// </summary>
		public DeliveryPaymentTimeOption DeliveryPaymentTimeOption { get; set; }

		public DeliveryBillPrintTimeOption DeliveryBillPrintTimeOption { get; set; }

		#endregion

		#region Constructors

		public DeliverySettings()
		{
		}

		#endregion

		#region ISerializable implementation

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("SmsNotificationTemplates", SmsNotificationTemplates);
			// Durations are kept as TimeSpan rather than a count of minutes, so no unit conversion
			// happens on either side.
			info.AddValue("DefaultSelfServiceDeliveryDuration", DefaultSelfServiceDeliveryDuration);
			info.AddValue("ServiceType", ServiceType);
			info.AddValue("BeepOnDeliveriesUpdate", BeepOnDeliveriesUpdate);
			info.AddValue("MarketingSourceRequired", MarketingSourceRequired);
			info.AddValue("DefaultDeliveryDuration", DefaultDeliveryDuration);
			info.AddValue("ProcessExternalPrepayOnAddition", ProcessExternalPrepayOnAddition);
			info.AddValue("DeliveryPaymentTimeOption", DeliveryPaymentTimeOption);
			info.AddValue("DeliveryBillPrintTimeOption", DeliveryBillPrintTimeOption);
		}

		private DeliverySettings(SerializationInfo info, StreamingContext context)
		{
			// Nothing here supplies defaults: a missing key makes GetValue throw
			// SerializationException, so a payload without one of these nine keys cannot be read.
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
