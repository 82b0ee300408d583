using System;
using System.Collections;
using System.Reflection;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's plug-in integration service (internal, reached through its type; the contract's
    /// settings type through the method, as the test project sees two contracts declaring it): one call
    /// updates the settings of a single plug-in, each bound entity at most once, refused before any
    /// server call.
    /// </summary>
    public class V10Preview2PluginIntegrationServiceTests
    {
        private static readonly Type ServiceType = typeof(Brarovo.CashServer.Services.Data.IExternalPaymentItem).Assembly
            .GetType("IxteMex.Api.V10Preview2.PluginIntegrationService", true);
        private static readonly MethodInfo UpdateMethod = ServiceType.GetMethod("UpdatePluginSettings");
        private static readonly Type ListType = UpdateMethod.GetParameters()[0].ParameterType;
        private static readonly Type SettingsType = ListType.GetGenericArguments()[0];

        private static Exception Update(params object[] settings)
        {
            var list = (IList)Activator.CreateInstance(ListType);
            foreach (var s in settings)
                list.Add(s);
            var service = Activator.CreateInstance(ServiceType, "configs", "storage");
            var e = Assert.Throws<TargetInvocationException>(() => UpdateMethod.Invoke(service, new object[] { list }));
            Assert.Equal("PluginSettingsException", e.InnerException.GetType().Name);
            return e.InnerException;
        }

        private static object Settings(Guid pluginKey, Guid? boundEntityId)
        {
            var settings = Substitute.For(new[] { SettingsType }, new object[0]);
            SettingsType.GetProperty("PluginKey").GetValue(settings).Returns(pluginKey);
            SettingsType.GetProperty("BoundEntityId").GetValue(settings).Returns(boundEntityId);
            return settings;
        }

        [Fact]
        public void SettingsOfTwoPluginsAreRefused()
        {
            Assert.Contains("Multiple plugin keys", Update(Settings(Guid.NewGuid(), null), Settings(Guid.NewGuid(), null)).Message);
        }

        [Fact]
        public void OneBoundEntityTwiceIsRefused()
        {
            var plugin = Guid.NewGuid();
            var entity = Guid.NewGuid();
            Assert.Contains("Duplicate keys", Update(Settings(plugin, entity), Settings(plugin, entity)).Message);
        }
    }
}
