using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Helpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Device
{
	/// <summary>
	/// Класс, описывающий настройки подключаемой кассы.
	/// </summary>
	#region Version history

	// v1 - created
	// v2 - BatchPrint option and Font0Width param added
	// v3 - removed DeviceInformation from each device. Device operation classes now implement IAgentDeviceOperations to 
	// call resources asynchronously.
	// v4 - removed download/upload/remove operations
	// v5 - rename to CashRegisterSettings
	// v6 - marked as obsolete

	#endregion
	[CashServerDataClass]
	[Obsolete(
		"This class is obsolete and is only provided to run upgade script when updating from old version. " +
		"Please use Brarovo.Data.AgentDevice.Settings to access device settings")]
	public sealed class CashRegisterSettings : DeviceSettings, ICashRegisterSettings
	{
		/// <summary>
		/// параметры
		/// </summary>
		private readonly ExternalDeviceNumberSetting font0Width;

		/// <summary>
		/// Параметры, специфичные для ФР
		/// </summary>
		private readonly ExternalDeviceCustomEnumSetting ofdProtocolVersion;

		/// <summary>
		/// These lists are copied in the constructor so later changes to the caller's sequences do
		/// not affect the settings.
		/// </summary>
		private readonly List<FiscalRegisterTaxItem> fiscalRegisterTaxItems;
		private readonly List<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems;

		/// <summary>
		/// Parameterless constructor leaves every field null, so the collection properties return
		/// null for instances built this way.
		/// </summary>
		public CashRegisterSettings()
		{
		}

		public CashRegisterSettings(Guid deviceId, bool autorun, string friendlyName,
			string factoryCode, string description, IEnumerable<ExternalDeviceSetting> settings,
			ExternalDeviceNumberSetting font0Width,
			ExternalDeviceCustomEnumSetting ofdProtocolVersion,
			IEnumerable<FiscalRegisterTaxItem> fiscalRegisterTaxItems,
			IEnumerable<FiscalRegisterPaymentItem> fiscalRegisterPaymentItems)
			: base(deviceId, autorun, friendlyName, factoryCode, description, settings)
		{
			// Tax and payment item sequences are required, while font width and OFD protocol
			// version may be null.
			if (fiscalRegisterTaxItems == null)
				throw new ArgumentNullException(nameof(fiscalRegisterTaxItems));
			if (fiscalRegisterPaymentItems == null)
				throw new ArgumentNullException(nameof(fiscalRegisterPaymentItems));

			this.font0Width = font0Width;

			this.ofdProtocolVersion = ofdProtocolVersion;
			this.fiscalRegisterTaxItems = fiscalRegisterTaxItems.ToList();
			this.fiscalRegisterPaymentItems = fiscalRegisterPaymentItems.ToList();
		}

		public ExternalDeviceNumberSetting Font0Width
		{
			get { return font0Width; }
		}

		public ExternalDeviceCustomEnumSetting OfdProtocolVersion
		{
			get { return ofdProtocolVersion; }
		}

		/// <summary>
		/// The stored list is exposed through a read-only interface, but casting back to List still
		/// allows changes.
		/// </summary>
		public IReadOnlyCollection<FiscalRegisterTaxItem> FiscalRegisterTaxItems
		{
			get { return fiscalRegisterTaxItems; }
		}

		public IReadOnlyCollection<FiscalRegisterPaymentItem> FiscalRegisterPaymentItems
		{
			get { return fiscalRegisterPaymentItems; }
		}
	}
}
