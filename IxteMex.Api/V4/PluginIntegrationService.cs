/*
 * Gives a plug-in its host services through an object that can be called across a remoting
 * boundary. It returns the config and storage directory paths fixed at construction, and it adds
 * buttons to the plug-ins menu. It also reads and writes plug-in settings kept as server entities.
 * A settings write checks and serializes every entry before it makes one synchronous call to the
 * front update service, so one bad entry stops the whole batch. The instance keeps only the three
 * strings it was built with; all other state comes from shared service factories.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Plugins;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api;
using IPluginSettings = IxteMexApiV4::IxteMex.Api.V4.Data.Settings.IPluginSettings;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.UI;
using IServerPluginSettings = Brarovo.CashServer.Services.Data.IPluginSettings;

namespace IxteMex.Api.V4
{
    public sealed class PluginIntegrationService : MarshalByRefObject, IxteMexApiV4::IxteMex.Api.V4.IPluginIntegrationService
    {
        private readonly string pluginName;
        private readonly string currentPluginConfigsDirectory;
        private readonly string currentPluginStorageDirectory;

        /// <summary>
        /// Returning null gives the remoting lease an infinite lifetime, so the proxy the plug-in
        /// holds does not expire while it sits idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public PluginIntegrationService(string pluginName,
            string currentPluginConfigsDirectory, string currentPluginStorageDirectory)
        {
            if (pluginName == null)
            {
                throw new ArgumentNullException("pluginName");
            }
            if (currentPluginConfigsDirectory == null)
            {
                throw new ArgumentNullException("currentPluginConfigsDirectory");
            }
            if (currentPluginStorageDirectory == null)
            {
                throw new ArgumentNullException("currentPluginStorageDirectory");
            }

            this.pluginName = pluginName;
            this.currentPluginStorageDirectory = currentPluginStorageDirectory;
            this.currentPluginConfigsDirectory = currentPluginConfigsDirectory;
        }

        public string GetDataStorageDirectoryPath()
        {
            return currentPluginStorageDirectory;
        }

        public string GetConfigsDirectoryPath()
        {
            return currentPluginConfigsDirectory;
        }

        public IDisposable AddButton(Button button)
        {
            // The wrapper lets the caller dispose the registration across the remoting boundary.
            // The button goes on the plug-ins menu as V5's does.
            return new RemotableDisposable(
                IxteMex.Api.Common.ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(pluginName,
                    button.Caption,
                    (_, changeMessage) =>
                    {
                        // The printer and view manager are created for each click and disposed
                        // when the action returns, so neither should be kept by the button's
                        // action after PerformAction ends.
                        using (var printer = new PluginPrinter(null))
                        using (var uiService = new PluginViewManager(changeMessage))
                        {
                            button.PerformAction(uiService, printer, uiService);
                            return null;
                        }
                    }));
        }

        public void UpdatePluginSettings(List<IPluginSettings> updatedSettings)
        {
            if (updatedSettings == null)
            {
                throw new ArgumentNullException("updatedSettings");
            }

            // An empty list returns at once, so no server call is made.
            if (updatedSettings.Count == 0)
            {
                return;
            }

            // Every entry must share one plugin key; two distinct keys throw before anything is
            // looked up.
            var keys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();

            if (keys.Count > 1)
            {
                throw new PluginSettingsException("Multiple plugin keys found in updatedSettings: {0}.", keys.Select(k => k.ToString()).Join(", "));
            }

            // Bound entity ids must be unique within the batch, and a null id counts as one value.
            // For example, ids A, A, B give a set of 2 against a count of 3, so this throws.
            var entityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);

            if (updatedSettings.Count != entityIds.Count)
            {
                throw new PluginSettingsException("Duplicate keys found in updatedSettings.");
            }

            var dataList = new List<PluginSettings>();
            foreach (var settings in updatedSettings)
            {
                // When an entity is already stored, its Id is kept so the server updates that
                // record rather than adding a new one.
                var existingSettings = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IServerPluginSettings>().FirstOrDefault(ps =>
                                                                ps.PluginKey == settings.PluginKey
                                                                && ps.BoundEntityId == settings.BoundEntityId);

                // A lower version is rejected but an equal one is accepted. For example, a stored
                // version of 5 with an incoming 5 passes, while an incoming 4 throws. Because this
                // throw happens inside the loop, no entry in the batch is sent.
                if (existingSettings != null && settings.Version < existingSettings.Version)
                {
                    throw new PluginSettingsException("Can't update settings for pluginKey ({0}), boundEntityId ({1}): version is less than existing.",
                        settings.PluginKey, settings.BoundEntityId);
                }

                var data = new PluginSettings
                {
                    Id = existingSettings?.Id ?? Guid.NewGuid(),
                    PluginKey = settings.PluginKey,
                    BoundEntityId = settings.BoundEntityId,
                    Version = settings.Version
                };

                var settingsList = settings.GetSettings()
                                           .Select(s => s.CreateFrom())
                                           .ToList();

                // The converted values go out in serialized form as RawValue, which
                // GetPluginSettings deserializes later.
                data.RawValue = PluginSettingsService.Serialize(settingsList);

                dataList.Add(data);
            }

            var byValueList = dataList.Select(s => new ByValue<PluginSettings>(s)).ToList();

            try
            {
                ServiceClientFactory.FrontUpdateService
                    .UpdatePluginSettings(byValueList)
                    .CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                // Only the service error's message is carried into the new exception.
                throw new PaymentSystemRegistrationException(ex.Message);
            }
        }

        public IPluginSettings GetPluginSettings(Guid pluginKey, Guid? boundEntityId)
        {
            // A null boundEntityId matches only settings stored with a null bound entity, because
            // the two nullable Guids are compared for equality.
            var settings = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IServerPluginSettings>().FirstOrDefault(ps => ps.PluginKey == pluginKey && ps.BoundEntityId == boundEntityId);

            if (settings == null)
            {
                // A missing entry returns null rather than throwing, so callers must check for
                // null.
                return null;
            }

            var settingValues = PluginSettingsService.Deserialize(settings.RawValue).Select(s => s.CreateFrom()).ToList();

            return new IxteMexApiV4::IxteMex.Api.V4.Data.Settings.PluginSettings(settings.PluginKey, settings.BoundEntityId,
                                           settings.Version, settingValues);
        }

        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor)
        {
            if (processor == null)
            {
                throw new ArgumentNullException("processor");
            }

            // SingleOrDefault throws if more than one external payment system matches the name.
            // Internal payment systems are never matched.
            Brarovo.CashServer.Services.Data.IPaymentSystem paymentSystem =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>()
                              .SingleOrDefault(
                                  ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            if (paymentSystem == null)
            {
                throw new ArgumentException("Payment processor is not registered.");
            }

            // The key returned is the payment system's entity Id, which callers can use as a
            // pluginKey or boundEntityId for the settings methods.
            return paymentSystem.Id;
        }
    }
}
