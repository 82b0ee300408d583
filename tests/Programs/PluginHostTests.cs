using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Tests.Api;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Api.Modularity;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Programs
{
    /// <summary>
    /// The plug-in host program (IxteMex.Api.Host.exe, its internal Run) from the arguments that
    /// PluginStartingService passes to the created plug-in, given the services that ServiceProviderFactory
    /// builds for the plug-in where the hosting service's Connect hands them over: the product's delivery
    /// plug-in, on a cash server whose licence has no delivery, shuts itself down through
    /// PluginContext.Shutdown, and the host ends.
    /// </summary>
    public class PluginHostTests
    {
        [Fact]
        public void TheDeliveryPlugInWithoutDeliveryLicenceShutsDownThroughItsContext()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            var log = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid() + ".log");
            var services = ServiceProviderFactoryTests.CreateApiProvider(typeof(ServiceProviderFactory), "IxteMex.Api.Delivery");
            var args = new[] { "/a=" + typeof(ServiceProviderFactory).Assembly.Location, "/c=IxteMex.Api.Delivery.DeliveryPlugin",
                "/p=IxteMex.Api.Delivery", "/v=1.0", "/m=0", "/l=" + log };
            Func<IReadOnlyDictionary<string, string>, IShutdownSignal, ConnectionInfo> connect =
                (arguments, signal) => new ConnectionInfo(Process.GetCurrentProcess().Id, services);
            var run = Type.GetType("IxteMex.Api.Host.Program, IxteMex.Api.Host", true).GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.Equal(0, run.Invoke(null, new object[] { args, connect }));
            Assert.Contains("shuts down: Current terminal does not have delivery license.", File.ReadAllText(log));
        }
    }
}
