/*
 * Collects device settings and moves them into the update queue. It gathers settings from a
 * devices.xml file in the home path and from stored front settings entities, and wraps each one in
 * an UpgradeDeviceSettingsContainer with a new Guid. It then backs up the file and deletes the
 * stored entities. XML settings are trimmed to a fixed set of fields and deserialized, while
 * entity settings are converted into external cash register or scale settings.
 * MoveDeviceSettingsToUpdateQueue is the entry point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using log4net;

using Brarovo.Common;
using Brarovo.CashServer.Data.LocalSettings;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Util;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Agent.Upgrade.v8_5
{
	internal static class RMS51399Helper
	{
		private static readonly string DevicesFilePath = Path.Combine(HomePathHelper.HomePath, "devices.xml");

		private static readonly ILog Log = LogFactory.Instance.GetLogger<Brarovo.CashServer.Core.CashServer>();

		private static IReadOnlyCollection<UpgradeDeviceSettingsContainer> GetAllThenClear()
		{
			var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
			var containers = new List<UpgradeDeviceSettingsContainer>();

			if (File.Exists(DevicesFilePath))
			{
				var xml = XDocument.Load(DevicesFilePath);

				if (xml.Root != null)
				{
					foreach (var node in xml.Root.Nodes())
					{
						if (node is XElement element)
						{
							// Descendants searches at any depth, so the first Id and Settings
							// found anywhere under the node are used, and nodes lacking either are
							// skipped. The new Guid call below throws FormatException for an Id
							// that is not a Guid.
							var strId = element.Descendants("Id").FirstOrDefault()?.Value;

							var xSettings = element.Descendants("Settings").FirstOrDefault();

							if (strId != null && xSettings != null)
							{
								// The Settings element is changed in place before it is turned
								// back into a string for deserialization.
								var xFilteredSettings = FilterSupportedFields(xSettings);
								var settings = ServiceFactory.Instance.Serialization.FromXml<DeviceSettings>(xFilteredSettings.ToString());
								containers.Add(new UpgradeDeviceSettingsContainer(Guid.NewGuid(), new Guid(strId), settings, false));
							}
						}
					}
				}
			}

			var allDevices = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IAgentDevice>();
			var allSettings = ServiceFactory.Instance.FrontEntities.GetAll<IDeviceSettings>();
			foreach (var entity in allSettings)
			{
				var device = allDevices.FirstOrDefault(item => item.Id == entity.DeviceId);
				// Settings are skipped when their device is not among the non-deleted server
				// devices or belongs to another agent.
				if (device is null)
					continue;

				if (device.AgentId != agentId)  // Не загружаем устройства других агентов
					continue;

				containers.Add(new UpgradeDeviceSettingsContainer(Guid.NewGuid(), entity.DeviceId, ConvertToBrarovo(entity), false));
			}

			if (File.Exists(DevicesFilePath))
			{
				FileSystemUtils.BackupFile(DevicesFilePath, Log);
			}
			// All settings entities loaded above are deleted, including those skipped by the
			// device and agent checks. This step runs only after both sources have been read.
			ServiceFactory.Instance.FrontEntities.Delete(allSettings);

			return containers;
		}

		/// <summary>
		/// Changes and returns the same element. A cls of EscPosPrinterDriverSettings becomes
		/// PortWriterDriverSettings, and every direct child whose local name is not in the list is
		/// removed, while the children that are kept stay whole.
		/// </summary>
		public static XElement FilterSupportedFields(XElement xSettings)
		{
			if (xSettings.Attribute("cls") != null)
			{
				if (xSettings.Attribute("cls")?.Value == "EscPosPrinterDriverSettings")
				{
					xSettings.SetAttributeValue("cls","PortWriterDriverSettings");
				}
			}

			var supportedFields = new[] {
				"autorun",
				"portType",
				"portNumber",
				"baudRate",
				"flowControl",
				"addr",
				"printerName",
				"waitPriorSend",
				"waitWhileSend",
				"spoolerEnabled",
				"spoolerPingInterval",
				"spoolerTaskExpiryDuration",
				"fontFamily",
				"fontSize",
				"fontBold"
			};

			// The elements are copied to a list first so that removing them does not disturb the
			// enumeration.
			foreach (var element in xSettings.Elements().ToList())
			{
				if (!supportedFields.Contains(element.Name.LocalName))
				{
					element.Remove();
				}
			}

			return xSettings;
		}

		private static ExternalDeviceSettings ConvertToBrarovo(IDeviceSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

		
			ExternalDeviceSettings brarovoSettings;
			// Cash register settings become ExternalCashRegisterSettings, with their payment and
			// tax items copied one by one. Any other settings type is treated as a scale.
			if (settings is ICashRegisterSettings externalCashRegisterDriverSettings)
			{
				var brarovoExternalCashRegisterSettings =
					new ExternalCashRegisterSettings(DeviceType.CASH_REGISTER.DeviceTypeName)
					{
						JavaDriver = "ExternalCashRegisterDriver",
						Font0Width = externalCashRegisterDriverSettings.Font0Width,
						OfdProtocolVersion = externalCashRegisterDriverSettings.OfdProtocolVersion,
						FiscalRegisterPaymentItems = externalCashRegisterDriverSettings.FiscalRegisterPaymentItems.Select(
							item => new FiscalRegisterPaymentItem
							{
								PaymentId = item.PaymentId,
								PaymentName = item.PaymentName
							}).ToList(),
						FiscalRegisterTaxItems = externalCashRegisterDriverSettings.FiscalRegisterTaxItems.Select(
							item => new FiscalRegisterTaxItem
							{
								TaxId = item.TaxId,
								IsTaxable = item.IsTaxable,
								IsCalculated = item.IsCalculated,
								TaxPercent = item.TaxPercent,
								TaxName = item.TaxName
							}).ToList()
					};

				brarovoSettings = brarovoExternalCashRegisterSettings;
			}
			else
			{
				brarovoSettings = new ExternalDeviceSettings(DeviceType.SCALE_DEVICE.DeviceTypeName)
				{
					JavaDriver = "ExternalScaleDriver"
				};
			}

			FillBrarovoExternalDeviceSettings(brarovoSettings, settings);
			return brarovoSettings;
		}

		private static void FillBrarovoExternalDeviceSettings(ExternalDeviceSettings brarovoSettings, IDeviceSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}

			brarovoSettings.Autorun = settings.Autorun;
			brarovoSettings.FactoryCode = settings.FactoryCode;
			brarovoSettings.Description = settings.Description;
			brarovoSettings.FriendlyName = settings.FriendlyName;
			// Null entries are dropped from the settings list, and the other fields are copied as
			// they are.
			brarovoSettings.Settings = settings.Settings.Where(setting => setting != null).ToList();
		}

		public static void MoveDeviceSettingsToUpdateQueue()
		{
			var oldDeviceSettings = GetAllThenClear();
			// By this point GetAllThenClear has already backed up the file and deleted the
			// entities. An empty result only skips the queuing.
			if (oldDeviceSettings.Any())
			{
				ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.
					AddEntitiesToUpdateQueue(oldDeviceSettings);
			}
		}
	}
}
