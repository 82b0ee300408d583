using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's plug-in integration service (internal, reached through its type; the contract's settings type
    /// through the method): a settings update is refused before any server call when it mixes plug-ins,
    /// names one bound entity twice or would lower a stored version.
    /// </summary>
    public class V6PluginIntegrationServiceTests
    {
        static V6PluginIntegrationServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static readonly Type ServiceType = typeof(IServiceFactory).Assembly.GetType("IxteMex.Api.V6.PluginIntegrationService", true);
        static readonly MethodInfo UpdateMethod = ServiceType.GetMethod("UpdatePluginSettings");
        static readonly Type ListType = UpdateMethod.GetParameters()[0].ParameterType;
        static readonly Type SettingsType = ListType.GetGenericArguments()[0];

        static object Settings(Guid pluginKey, Guid? boundEntityId, int version)
        {
            var settings = Substitute.For(new[] { SettingsType }, new object[0]);
            SettingsType.GetProperty("PluginKey").GetValue(settings).Returns(pluginKey);
            SettingsType.GetProperty("BoundEntityId").GetValue(settings).Returns(boundEntityId);
            SettingsType.GetProperty("Version").GetValue(settings).Returns(version);
            return settings;
        }

        [Theory]
        [InlineData("TwoPlugins", "Multiple plugin keys")]
        [InlineData("SameEntityTwice", "Duplicate keys")]
        [InlineData("OlderVersion", "version is less than existing")]
        public void AnUpdateThatMixesPluginsRepeatsAnEntityOrLowersAVersionIsRefused(string fault, string message)
        {
            var plugin = Guid.NewGuid();
            var entity = Guid.NewGuid();
            var stored = Substitute.For<Brarovo.CashServer.Services.Data.IPluginSettings>();
            stored.PluginKey.Returns(plugin);
            stored.BoundEntityId.Returns(entity);
            stored.Version.Returns(3);
            ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPluginSettings>().Returns(new[] { stored });
            var list = (IList)Activator.CreateInstance(ListType);
            list.Add(Settings(plugin, entity, fault == "OlderVersion" ? 2 : 3));
            if (fault != "OlderVersion")
                list.Add(Settings(fault == "TwoPlugins" ? Guid.NewGuid() : plugin, fault == "SameEntityTwice" ? entity : Guid.NewGuid(), 3));
            // The plug-in host the constructor takes is internal to the library; the update doesn't read it.
            var service = FormatterServices.GetUninitializedObject(ServiceType);

            var e = Assert.Throws<TargetInvocationException>(() => UpdateMethod.Invoke(service, new object[] { list }));

            Assert.Equal("PluginSettingsException", e.InnerException.GetType().Name);
            Assert.Contains(message, e.InnerException.Message);
        }
    }
}
