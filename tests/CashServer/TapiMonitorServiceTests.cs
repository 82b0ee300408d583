using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The telephony monitor service (internal, reached through its type): under TAPI a terminal takes
    /// a call only when the call's line is one of its TAPI lines (a semicolon list, blanks dropped,
    /// case ignored).
    /// </summary>
    public class TapiMonitorServiceTests
    {
        [Fact]
        public void UnderTapiOnlyTheTerminalsOwnLinesAreAccepted()
        {
            var configService = Substitute.For<IConfigService>();
            configService.CafeSetup.Instance.TapiSettings.Returns(new TapiSettings { Enabled = true });
            var localDevices = Substitute.For<ILocalDevicesService>();
            localDevices.LocalTerminal.TapiLines.Returns(" Line1 ; ;line2");
            var type = typeof(IConfigService).Assembly.GetType("Brarovo.CashServer.Services.Tapi.TapiMonitorService", true);
            var service = (ITapiMonitorService)Activator.CreateInstance(type,
                null, null, null, configService, localDevices, null, null, null, null, null);

            Assert.True(service.ShouldAcceptCallOnCurrentTerminal(Call("LINE2")));
            Assert.False(service.ShouldAcceptCallOnCurrentTerminal(Call("line3")));
        }

        private static ICallInfo Call(string line)
        {
            var call = Substitute.For<ICallInfo>();
            call.ConnectedLine.Returns(line);
            return call;
        }
    }
}
