using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Sync;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Programs
{
    /// <summary>
    /// The programs' App.config: a service hosted as ServiceHoster hosts it, at ServiceCallerLegacy's
    /// base address, answers ServiceCallerLegacy's call by the client endpoint named after its contract.
    /// </summary>
    public class WcfConfigTests
    {
        [Fact]
        public void ServiceHostedFromTheProgramsConfigAnswersServiceCallerLegacy()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var domain = AppDomain.CreateDomain("console", null, new AppDomainSetup
            {
                ApplicationBase = dir,
                ConfigurationFile = Path.Combine(dir, "Brarovo.CashServer.Console.exe.config")
            });
            try
            {
                // --help only prints the usage; the domain's entry assembly, which the base address
                // names, is then the program's.
                domain.ExecuteAssembly(Path.Combine(dir, "Brarovo.CashServer.Console.exe"), new[] { "--help" });
                domain.DoCallBack(HostAndCall);
                Assert.Equal("TableService", domain.GetData("routine"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void HostAndCall()
        {
            var config = Substitute.For<IConfigService>();
            config.ActualRoutine.Returns(CashServerRoutine.TableService);
            var service = Activator.CreateInstance(typeof(ServiceCallerLegacy).Assembly.GetType("Brarovo.CashServer.Services.MainCashInfoService", true),
                null, config, null, null, null);
            var baseAddress = (Uri)typeof(ServiceCallerLegacy).GetField("BaseAddress", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var host = new ServiceHost(service, baseAddress);
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
            host.Open();
            try
            {
                var caller = new ServiceCallerLegacy(NullLogger<ServiceCallerLegacy>.Instance, Substitute.For<IHostApplicationLifetime>());
                AppDomain.CurrentDomain.SetData("routine",
                    caller.CallRemoteService<IMainCashInfoService, string>("localhost", s => s.GetMainCashRoutine()).GetAwaiter().GetResult());
                caller.Dispose();
            }
            finally
            {
                host.Close();
            }
        }
    }
}
