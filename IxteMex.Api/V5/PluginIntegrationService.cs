/*
 * Lets a server-side plugin, reached through .NET Remoting, get its own directories, add buttons
 * to its integrations menu, and read and write its settings kept as server entities. The
 * constructor fixes the plugin name and two directory paths, and the path getters return them
 * unchanged. UpdatePluginSettings checks a whole batch, builds stored records that reuse existing
 * Ids, and sends them to the server in one synchronous call. GetPluginSettings reverses that
 * serialization when reading one record back. GetPaymentProcessorSettingsKey maps a processor to
 * the Id of a registered external payment system.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using Brarovo.Data;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.UI;
using Brarovo.Framework;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Common.Plugins;
using IxteMex.Api.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Settings;
using IxteMex.Api.V5.Extensions;
using PluginSettings = Brarovo.Data.PluginSettings;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// Сервис, который доступен из плагина на сервере.
    /// </summary>
    public sealed class PluginIntegrationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IPluginIntegrationService
    {
        /// <summary>
        /// Не даём удалённому объекту умирать
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means remoting never disconnects this object for inactivity, so the
            // plugin's proxy stays valid for as long as the hosting domain lives.
            return null;
        }

        /// <summary>
        /// Owner name under which AddButton registers menu buttons.
        /// </summary>
        private readonly string pluginName;

        private readonly string currentPluginConfigsDirectory;
        
        private readonly string currentPluginStorageDirectory;

        /// <summary>
        /// Инициализирует экземпляр <see cref="T:IxteMex.Api.V5.PluginIntegrationService"/>.
        /// </summary>
        public PluginIntegrationService(string pluginName, string currentPluginConfigsDirectory, string currentPluginStorageDirectory)
        {
            // Only null is rejected; empty strings are stored as given.
            if (pluginName == null)
                throw new ArgumentNullException(nameof(pluginName));
            if (currentPluginConfigsDirectory == null)
                throw new ArgumentNullException(nameof(currentPluginConfigsDirectory));
            if (currentPluginStorageDirectory == null)
                throw new ArgumentNullException(nameof(currentPluginStorageDirectory));
            this.pluginName = pluginName;
            this.currentPluginStorageDirectory = currentPluginStorageDirectory;
            this.currentPluginConfigsDirectory = currentPluginConfigsDirectory;
        }

        /// <summary>
        /// Возвращает полный путь к директории для хранения файлов плагина
        /// </summary>
        public string GetDataStorageDirectoryPath()
        {
            return currentPluginStorageDirectory;
        }

        /// <summary>
        /// Возвращает полный путь к директории настроек плагина
        /// </summary>
        public string GetConfigsDirectoryPath()
        {
            return currentPluginConfigsDirectory;
        }

        /// <summary>
        /// Создаёт и добавляет кнопку на главный экран у плагина на задней панели (раздел "Интеграции")
        /// </summary>
        public IDisposable AddButton(Button button)
        {
            // The registration handle returned by AddLegacy is wrapped in RemotableDisposable
            // before it goes back to the plugin.
            return new RemotableDisposable(
                ServiceProviderFactory.Integrations.PluginsMenuButtons.AddLegacy(pluginName,
                    button.Caption,
                    (_, changeMessage) =>
                    {
                        // Every click builds a fresh printer and view manager, and both are
                        // disposed when the action returns or throws; the view manager fills two
                        // of the action's arguments.
                        using (var printer = new PluginPrinter(null))
                        using (var uiService = new PluginViewManager(changeMessage))
                        {
                            button.PerformAction(uiService, printer, uiService);
                            // No screen to navigate to afterwards, as V6's button gives.
                            return null;
                        }
                    }));
        }

        /// <summary>
        /// Обновляет настройки плагина на относящихся к нему объектах.
        /// </summary>
        /// <param name="updatedSettings">Объекты, содержащие выбранные настройки.</param>
        public void UpdatePluginSettings(List<IPluginSettings> updatedSettings)
        {
            // A null list throws, while an empty list returns at once without calling the server.
            if (updatedSettings == null)
                throw new ArgumentNullException(nameof(updatedSettings));
            if (updatedSettings.Count == 0)
                return;
            // Every entry must share one plugin key; a batch with keys A and B throws and lists
            // both.
            var keys = updatedSettings.Select(s => s.PluginKey).Distinct().ToList();
            if (keys.Count > 1)
                throw new PluginSettingsException($"Multiple plugin keys found in {nameof(updatedSettings)}: {keys.Select(k => k.ToString()).Join(", ")}.");
            // Bound entity ids must be distinct within the batch: three entries where two share an
            // id give a set of 2, and 3 != 2 throws.
            var boundEntityIds = updatedSettings.ToHashSet(s => s.BoundEntityId);
            if (updatedSettings.Count != boundEntityIds.Count)
                throw new PluginSettingsException($"Duplicate keys found in {nameof(updatedSettings)}.");
            var pluginSettingsToUpdate = new List<PluginSettings>();
            foreach (var settings in updatedSettings)
            {
                // For each entry, all non-deleted stored settings are scanned for the same key and
                // bound id. A lower version than the stored one throws (stored 3, incoming 2),
                // while an equal or higher version passes.
                var existsSetting = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(ps => ps.PluginKey == settings.PluginKey && ps.BoundEntityId == settings.BoundEntityId);
                if (existsSetting != null && settings.Version < existsSetting.Version)
                    throw new PluginSettingsException($"Can't update settings for pluginKey ({settings.PluginKey}), boundEntityId ({settings.BoundEntityId}): version is less than existing.");
                // A matching stored record lends its Id, so the update targets that record;
                // otherwise a new Guid is made.
                var pluginSettings = new PluginSettings
                {
                    Id = existsSetting?.Id ?? Guid.NewGuid(),
                    PluginKey = settings.PluginKey,
                    BoundEntityId = settings.BoundEntityId,
                    Version = settings.Version
                };
                // Each setting is converted with CreateFrom and serialized into RawValue, the form
                // GetPluginSettings reads back with Deserialize.
                var existsPluginSettings = settings.GetSettings().Select(s => s.CreateFrom()).ToList();
                pluginSettings.RawValue = PluginSettingsService.Serialize(existsPluginSettings);
                pluginSettingsToUpdate.Add(pluginSettings);
            }
            // The server is called only after every entry has passed its checks, so a batch that
            // fails validation sends nothing.
            var pluginSettingsList = pluginSettingsToUpdate.Select(s => new ByValue<PluginSettings>(s)).ToList();
            try
            {
                ServiceClientFactory.FrontUpdateService.UpdatePluginSettings(pluginSettingsList)
                    .CallSync();
            }
            catch (BrarovoServiceException e)
            {
                // The service error is rethrown as this exception type carrying only its message;
                // the original is not attached as an inner exception.
                throw new PaymentSystemRegistrationException(e.Message);
            }
        }

        /// <summary>
        /// Возвращает настройки плагина для указанного объекта.
        /// </summary>
        /// <param name="pluginKey">Ключ плагина.</param>
        /// <param name="boundEntityId">Ключ объекта, к которому привязаны настройки.</param>
        public IPluginSettings GetPluginSettings(Guid pluginKey, Guid? boundEntityId)
        {
            // A null boundEntityId matches only stored records whose bound id is also null; when
            // nothing matches, null is returned.
            var pluginSettings =
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().FirstOrDefault(
                    ps => ps.PluginKey == pluginKey && ps.BoundEntityId == boundEntityId);
            if (pluginSettings == null)
                return null;
            var settings = PluginSettingsService.Deserialize(pluginSettings.RawValue).Select(s => s.CreateFrom()).ToList();
            // Key, bound id and version are taken from the stored record, and the settings list
            // comes from its deserialized RawValue.
            return new IxteMexApiV5::IxteMex.Api.V5.Data.Settings.PluginSettings(pluginSettings.PluginKey, pluginSettings.BoundEntityId, pluginSettings.Version, settings);
        }

        /// <summary>
        /// Возвращает ключ настроек плагина.
        /// </summary>
        /// <param name="processor">Платежный процессор, для которого требуется получить ключ настроек плагина.</param>
        /// <returns>Ключ настроек плагина.</returns>
        public Guid GetPaymentProcessorSettingsKey(IExternalPaymentProcessor processor)
        {
            if (processor == null)
                throw new ArgumentNullException(nameof(processor));
            // The payment system must be external and named exactly by the processor's
            // PaymentSystemKey. SingleOrDefault throws if more than one matches, and no match
            // gives an ArgumentException. The system's Id serves as the settings key.
            var paymentSystem = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentSystem>().SingleOrDefault(ps => ps.Name.Equals(processor.PaymentSystemKey) && ps.IsExternal);
            if (paymentSystem == null)
                throw new ArgumentException("Payment processor is not registered.");
            return paymentSystem.Id;
        }
    }
}
