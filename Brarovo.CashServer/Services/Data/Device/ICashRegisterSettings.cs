/*
 * Device settings of a cash register. A font width and the OFD protocol version are held as
 * external-device settings. Tax and payment item collections are each serialized as XML array
 * items of their own type.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Devices;
using Brarovo.Data;
using Brarovo.Data.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
	public interface ICashRegisterSettings : IDeviceSettings
	{
		[XmlElement]
		ExternalDeviceNumberSetting Font0Width { get; }
		[XmlElement]
		ExternalDeviceCustomEnumSetting OfdProtocolVersion { get; }
		[XmlArrayItem(Type = typeof(FiscalRegisterTaxItem))]
		IReadOnlyCollection<FiscalRegisterTaxItem> FiscalRegisterTaxItems { get; }
		[XmlArrayItem(Type = typeof(FiscalRegisterPaymentItem))]
		IReadOnlyCollection<FiscalRegisterPaymentItem> FiscalRegisterPaymentItems { get; }
	}
}
