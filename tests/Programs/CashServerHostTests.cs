using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Brarovo.Tests.Programs
{
    /// <summary>
    /// The host both programs build (the console's ConfigureHost): every registered service can be
    /// built from the registrations (none missing, no cycle), and the cash server's start resolves its
    /// remote common entities service by its contract.
    /// </summary>
    public class CashServerHostTests
    {
        [Fact]
        public void TheProgramsHostResolvesEveryServiceTheCashServerStarts()
        {
            var builder = Host.CreateDefaultBuilder();
            Type.GetType("Brarovo.CashServer.Console.Program, Brarovo.CashServer.Console", true)
                .GetMethod("ConfigureHost", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { builder, false });
            builder.UseDefaultServiceProvider(options => options.ValidateOnBuild = true);

            using (var host = builder.Build())
            {
                var isService = host.Services.GetRequiredService<IServiceProviderIsService>();
                var library = typeof(Brarovo.CashServer.Services.IServiceCaller).Assembly;
                Assert.True(isService.IsService(library.GetType("Brarovo.CashServer.Services.CommonEntities.IRemoteCommonEntitiesSynchronizationService", true)));
                Assert.True(isService.IsService(typeof(Brarovo.CashServer.Services.ISubscriptionRegistryService)));
                Assert.True(isService.IsService(typeof(Brarovo.CashServer.Services.IReportCashChequeService)));
            }
        }
    }
}
