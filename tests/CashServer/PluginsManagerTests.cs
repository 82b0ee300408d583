using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Common;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// In-process plug-ins (Plugins/PluginsManager, internal): a plug-in whose assembly stands in its
    /// own folder under the plug-ins folder is created and started with the server's environment,
    /// unless the signature checker refuses it; plug-ins of the plug-in API are
    /// left to their own hosts.
    /// </summary>
    public class PluginsManagerTests : IDisposable
    {
        private const string Started = "PluginsManagerTests.Started";
        private readonly ILicensingService licensing = Substitute.For<ILicensingService>();
        private readonly string name = "test-plugin-" + Guid.NewGuid().ToString("N");
        private readonly object manager;

        public PluginsManagerTests()
        {
            AppDomain.CurrentDomain.SetData(Started, null);
            manager = ServiceFakes.Create("Brarovo.CashServer.Plugins.PluginsManager", licensing);
        }

        public void Dispose()
        {
            var dir = Path.Combine(ServiceProviderFactory.PluginsPath, name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void APlugInInItsFolderIsCreatedAndStartedWithTheEnvironment()
        {
            licensing.IsModulePresent(21009108).Returns(true);
            PutInPlugInsFolder();

            var loaded = Load(Plugin("No"), PluginEnvironment.CashServerExists | PluginEnvironment.MainControllerExists);

            Assert.Equal(new[] { typeof(StartedPlugin).FullName }, loaded);
            Assert.Equal(PluginEnvironment.CashServerExists | PluginEnvironment.MainControllerExists, AppDomain.CurrentDomain.GetData(Started));
        }

        [Fact]
        public void AnUnsignedPlugInWithoutThePlugInDeveloperModuleIsNotStarted()
        {
            PutInPlugInsFolder();

            var loaded = Load(Plugin("No"), PluginEnvironment.CashServerExists);

            Assert.Equal(new[] { typeof(StartedPlugin).FullName }, loaded);
            Assert.Null(AppDomain.CurrentDomain.GetData(Started));
        }

        [Fact]
        public void APlugInOfThePlugInApiIsNotLoadedInProcess()
        {
            licensing.IsModulePresent(21009108).Returns(true);
            PutInPlugInsFolder();

            Assert.Empty(Load(Plugin("V10"), PluginEnvironment.CashServerExists));
            Assert.Null(AppDomain.CurrentDomain.GetData(Started));
        }

        [Fact]
        public void APlugInOfTheV10ApiPassesTheApiVersionFilter()
        {
            var plugin = Plugin("V10");
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(plugin.GetType()));
            list.Add(plugin);
            var filtered = (ITuple)manager.GetType().GetMethod("FilterUnsupportedPlugins", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { list, false });

            Assert.Equal(new[] { plugin }, (IEnumerable<object>)filtered[0]);
        }

        private void PutInPlugInsFolder()
        {
            var dir = Directory.CreateDirectory(Path.Combine(ServiceProviderFactory.PluginsPath, name));
            File.Copy(typeof(PluginsManagerTests).Assembly.Location, Path.Combine(dir.FullName, "plugin.dll"));
        }

        private object Plugin(string apiVersion)
        {
            var plugin = Activator.CreateInstance(ServiceFakes.Library.GetType("Brarovo.CashServer.Plugins.PluginMetadata", true), true);
            foreach (var (property, value) in new (string, object)[] { ("Name", name), ("FileName", "plugin.dll"), ("TypeName", typeof(StartedPlugin).FullName), ("ApiVersion", apiVersion) })
                plugin.GetType().GetProperty(property).SetValue(plugin, value);
            return plugin;
        }

        private List<string> Load(object plugin, PluginEnvironment environment)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(plugin.GetType()));
            list.Add(plugin);
            return (List<string>)ServiceFakes.Call(manager, "TryLoadNoApiPlugins", list, environment);
        }

        /// <summary>The plug-in the tests put in the plug-ins folder: it tells the test domain it was started.</summary>
        public sealed class StartedPlugin : ICashServerPluginContext
        {
            public void InitContext(PluginEnvironment pluginEnvironment) => AppDomain.CurrentDomain.SetData(Started, pluginEnvironment);

            public void AfterServerStarted()
            {
            }

            public void AfterModelsCreated(IServiceProvider serviceProvider)
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
