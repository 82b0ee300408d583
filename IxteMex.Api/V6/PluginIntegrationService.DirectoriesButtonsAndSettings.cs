/*
 * Gives a plugin, across a remoting boundary, its storage and config directory paths, buttons in
 * the plugins menu and on the closed-order and past-order screens, a way to push its settings to
 * the server, and the id of the server payment system that matches a processor. Each button method
 * wraps the plugin's action in a callback that builds a view manager from the progress-message
 * delegate on each click, runs the action and disposes the helpers. The registration is kept as a
 * plugin resource and also returned, wrapped, to the caller. Settings are validated, matched to
 * stored entities by plugin key and bound entity id, then sent in one synchronous call.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Plugins;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using Brarovo.Framework.Common;
using PluginSettings = Brarovo.Data.PluginSettings;
using PluginSettingsException = IxteMexApiV6::IxteMex.Api.Exceptions.PluginSettingsException;
using PaymentSystemRegistrationException = IxteMexApiV6::IxteMex.Api.Exceptions.PaymentSystemRegistrationException;

namespace IxteMex.Api.V6 {
	/// <summary>
	/// Integration service for plugins to access platform specific resources.
	/// For internal use only.
	/// </summary>
	sealed partial class PluginIntegrationService : MarshalByRefObject, IxteMexApiV6::IxteMex.Api.V6.IPluginIntegrationService {

		/// <summary>
		/// Returning null gives this remoting object an infinite lease, so the proxy the plugin
		/// holds does not expire while idle.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}

		/// <summary>
		/// All three arguments are required; the two paths are stored as given and handed back
		/// unchanged by the getters below.
		/// </summary>
		public PluginIntegrationService(IPluginHost plugin, string configsDirectory, string storageDirectory) {
			if(plugin == null) {
				throw new ArgumentNullException(nameof(plugin));
			}
			if (configsDirectory == null) {
				throw new ArgumentNullException(nameof(configsDirectory));
			}
			if (storageDirectory == null) {
				throw new ArgumentNullException(nameof(storageDirectory));
			}

			this.plugin = plugin;
			this.storageDirectory = storageDirectory;
			this.configsDirectory = configsDirectory;
		}

		public string GetDataStorageDirectoryPath() {
			return storageDirectory;
		}

		public string GetConfigsDirectoryPath() {
            return configsDirectory;
		}

        /// <summary>
        /// The callback ignores its first argument and always returns null; a printer and a view
        /// manager are made for each click and disposed when the action returns or throws.
        /// </summary>
        public IDisposable AddButton(Button button) {
            var disposable = ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(plugin.Name, button.Caption, (_, changeProgressBarMessage) =>
            {
                using (var printer = new PluginPrinter(null))
                using (var syncViewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    button.PerformAction(syncViewManager, printer);
                    return null;
                }
            });
            // The same registration goes to the plugin host as a resource and, wrapped, back to
            // the caller, so both sides hold a handle to it.
            this.plugin.AddResource(disposable);
            return new RemotableDisposable(disposable);
        }

        public IDisposable AddButtonOnClosedOrderView(ButtonOnClosedOrderView button) {
            var disposable = ServiceProviderFactory.Integrations.ClosedOrderScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeProgressBarMessage) =>
            {
                using (var syncViewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    // The closed order and its cash register are both projected into the plugin
                    // API's types before the action sees them.
                    var order = new Projector().CreateFrom(x.order);
                    var cashRegisterInfo = new Projector().CreateFrom(x.cashRegister);
                    button.PerformAction(order, cashRegisterInfo, syncViewManager);
                    return null;
                }
            });
            this.plugin.AddResource(disposable);
            return new RemotableDisposable(disposable);
        }

        public IDisposable AddButtonOnPastOrderView(ButtonOnPastOrderView button) {
            var disposable = ServiceProviderFactory.Integrations.PastOrderScreenButtons.AddLegacy(plugin.Name, button.Caption, (x, changeProgressBarMessage) =>
            {
                using (var syncViewManager = new PluginViewManager(changeProgressBarMessage))
                {
                    // The past order names its cash register by id only; the projector takes the server's entity.
                    var cashRegisterInfo = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(x.closedOrder.CashRegister.Id));
                    // Only the order id reaches the plugin, not the past order itself.
                    button.PerformAction(x.closedOrder.OrderId, cashRegisterInfo, syncViewManager);
                    return null;
                }
            });
            this.plugin.AddResource(disposable);
            return new RemotableDisposable(disposable);
        }

        /// <summary>
        /// All entries must share one plugin key and have distinct bound entity ids; an empty list
        /// returns without contacting the server.
        /// </summary>
        public void UpdatePluginSettings(List<IPluginSettings> updatedSettings) {
			if (updatedSettings == null) {
				throw new ArgumentNullException(nameof(updatedSettings));
			}
			if (updatedSettings.Count == 0) {
				return;
			}

			var updatedPluginKeys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
			if (updatedPluginKeys.Count > 1) {
				throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", updatedPluginKeys.Select(k => k.ToString()).Join(", "));
			}

			// With a single plugin key, a repeated bound entity id is a repeated key: bound ids A,
			// A, B give a set of 2 against a count of 3, so this throws.
			var updatedBoundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
			if (updatedSettings.Count != updatedBoundEntityIds.Count) {
				throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
			}

			var data = new List<PluginSettings>();
			foreach (var settings in updatedSettings) {
				// Each entry rescans the server's not-deleted settings for the one with the same
				// plugin key and bound entity id.
				var updatedSettingsEntity = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(
					ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
				// Equal versions pass and only an older one fails: with stored version 3, incoming
				// 2 throws while incoming 3 or 4 proceeds.
				if (updatedSettingsEntity != null && settings.Version < updatedSettingsEntity.Version) {
					throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
						settings.PluginKey, settings.BoundEntityId);
				}
				// An entry matching a stored entity keeps that entity's id; otherwise it gets a
				// fresh id.
				var item = new PluginSettings() {
					Id = updatedSettingsEntity?.Id ?? Guid.NewGuid(),
					PluginKey = settings.PluginKey,
					BoundEntityId = settings.BoundEntityId,
					Version = settings.Version
				};
				// Each of the plugin's setting values is converted with CreateFrom, and the
				// resulting list is serialized into the raw value.
				item.RawValue = PluginSettingsService.Serialize(settings.GetSettings()
					.Select(s => s.CreateFrom())
					.ToList());
				data.Add(item);
			}

			// Every entry is validated and built before anything is sent, so one failing entry
			// stops the whole batch and nothing reaches the server.
			var byValue = data.Select(s => new ByValue<PluginSettings>(s)).ToList();
			try {
				ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(byValue).CallSync();
			} catch(BrarovoServiceException rse) {
				throw new PaymentSystemRegistrationException(rse.Message);
			}
        }

        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor) {
            if (processor == null) {
                throw new ArgumentNullException(nameof(processor));
            }
            // Matches external payment systems whose name equals the processor key;
            // SingleOrDefault throws if more than one matches, and no match leads to the
            // ArgumentException below.
            var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>()
                .SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            if (paymentSystem == null) {
                throw new ArgumentException("Payment processor is not registered.");
            }
            return paymentSystem.Id;
        }
	}
}
