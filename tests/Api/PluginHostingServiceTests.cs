using System;
using System.Diagnostics;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Common;
using IxteMex.Api.Ipc;
using IxteMex.Api.Modularity;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// A plug-in host process connects to the hosting service, which checks its licence and who
    /// started it before the plug-in gets any service. The host here is a process that the service
    /// (the test) did not start: a sleep left behind by a shell.
    /// </summary>
    public sealed class PluginHostingServiceTests : IDisposable
    {
        private readonly ILicensingService licensing = Substitute.For<ILicensingService>();
        private readonly IHostingService hosting;
        private readonly Process stray;

        public PluginHostingServiceTests()
        {
            hosting = ServiceProviderFactory.CreateHostingService(Substitute.For<IStartingService>(), licensing, null);
            using (var shell = Process.Start(new ProcessStartInfo("sh", "-c \"sleep 30 >/dev/null 2>&1 & echo $!\"") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                stray = Process.GetProcessById(int.Parse(shell.StandardOutput.ReadLine()));
                shell.WaitForExit();
            }
        }

        public void Dispose()
        {
            hosting.Dispose();
            stray.Kill();
            stray.Dispose();
        }

        private ConnectionInfo Connect(int licenseModuleId, string pluginName)
        {
            return ((IPluginHostingService)hosting).Connect(stray.Id, licenseModuleId, pluginName, "1.0", Substitute.For<IShutdownSignal>());
        }

        [Fact]
        public void PluginStartedElsewhereIsRefusedWithoutDeveloperModule()
        {
            Assert.Throws<ConnectionDeniedException>(() => Connect(0, "IxteMex.Api.Updater"));
            licensing.Received().IsPluginDeveloperModulePresent();
        }

        [Fact]
        public void PluginWithoutLicenceIsRefused()
        {
            licensing.GetPluralConnection(21005).Returns(_ => throw new InsufficientLicenseException(21005, RejectReason.Exceeded));

            Assert.Throws<ConnectionDeniedException>(() => Connect(21005, "Vendor.Plugin"));
            licensing.DidNotReceive().IsPluginDeveloperModulePresent();
        }

        [Fact]
        public void LicenceHandedOverBeforeIsTakenFirstAndGivenBackOnRefusal()
        {
            var handedOver = Substitute.For<IDisposable>();
            hosting.AddLicenseConnection(21005, handedOver);

            Assert.Throws<ConnectionDeniedException>(() => Connect(21005, "Vendor.Plugin"));
            licensing.DidNotReceiveWithAnyArgs().GetPluralConnection(0);
            handedOver.Received(1).Dispose();
        }
    }
}
