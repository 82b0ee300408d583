extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Brarovo.CashServer.Services;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV9::IxteMex.Api.Management;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.Core;

namespace IxteMex.Api.V9.Management
{
    /// <summary>
    /// Сервис для управления плагинами в рантайме.
    /// </summary>
    internal sealed class ManagementService : MarshalByRefObject, IManagementService
    {
        // Отключает ошибку: "Since the type uses [Synchronization] or
        // ContextBoundObject, you must override InitializeLifetimeService to provide a
        // sponsor for the lease."
        public override object InitializeLifetimeService() { return null; }

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="plugin">Взаимодействие с хостом плагинной системы.</param>
        public ManagementService(IPluginHost plugin)
        {
            // The host is checked but not kept; every operation goes through the static service
            // factory instead.
            if (plugin == null)
                throw new ArgumentNullException("plugin");
        }

        #region Implementation of IManagementService

        /// <summary>
        /// Возвращает абсолютный путь к папке с плагинами (в плагинном окружении).
        /// </summary>
        /// <returns>Абсолютный путь к папке с плагинами.</returns>
        public string GetPluginsPath()
        {
            return ServiceProviderFactory.PluginsPath;
        }

        /// <summary>
        /// Возвращает описание плагинов.
        /// </summary>
        /// <returns>Описание плагинов.</returns>
        public IReadOnlyList<IxteMexApiV9::IxteMex.Api.Management.PluginInfo> GetPlugins()
        {
            // The three home paths are read once per call so that every entry in the list is built
            // from the same roots.
            var configsHomePath = HomePathHelper.PluginConfigsPath;
            var storageHomePath = HomePathHelper.PluginsDataStoragePath;
            var backupsHomePath = HomePathHelper.BackupsPath;

            // Each tuple's first item is used as the folder name under the configs, storage and
            // backups roots; backups sit one level deeper, in a "Plugins" subfolder.
            var pluginInfos = Services.FrontEntities.GetPluginInfos()
                .Select(x => new IxteMexApiV9::IxteMex.Api.Management.PluginInfo(
                    x.Item1, x.Item2, x.Item3, x.Item4,
                    Path.Combine(configsHomePath, x.Item1),
                    Path.Combine(storageHomePath, x.Item1),
                    Path.Combine(backupsHomePath, "Plugins", x.Item1)))
                .ToList();

            // A materialized list is returned so that callers across the remoting boundary receive
            // a finished snapshot rather than a deferred query.
            return pluginInfos;
        }

        /// <summary>
        /// Запускает плагины.
        /// </summary>
        /// <param name="pluginNames">Имена запускаемых плагинов.</param>
        public void StartPlugins(IReadOnlyCollection<string> pluginNames)
        {
            Services.Plugins.StartPlugins(pluginNames);
        }

        /// <summary>
        /// Останавливает плагины.
        /// </summary>
        /// <param name="pluginNames">Имена останавливаемых плагинов.</param>
        public void StopPlugins(IReadOnlyCollection<string> pluginNames)
        {
            Services.Plugins.StopPlugins(pluginNames);
        }

        /// <summary>
        /// Повторно сканирует папку с плагинами. Новые плагины не запускаются.
        /// </summary>
        public void RescanPlugins()
        {
            // Rescanning only picks up what is in the folder; new plugins still have to be started
            // with StartPlugins.
            Services.Plugins.RescanPlugins();
        }

        #endregion
        
        /// <summary>
        /// Resolved on every access, so each call uses whatever factory instance is current at that
        /// time.
        /// </summary>
        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }
    }
}
