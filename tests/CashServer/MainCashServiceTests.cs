using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Src;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The main cash link (internal, reached through its type): a failed request takes a terminal
    /// offline, but one started before the link was regained does not.
    /// </summary>
    public class MainCashServiceTests
    {
        [Fact]
        public void FailureOfARequestStartedBeforeReconnectKeepsTheTerminalOnline()
        {
            var type = typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.Services.MainCashService", true);
            var service = (IMainCashService)Activator.CreateInstance(type, new object[6]);
            var statuses = new List<bool>();
            service.OnMainCashConnectionStatusChanged += (sender, e) => statuses.Add(e.IsConnected);
            var staleRequest = TimeStamp.Now();

            Assert.True(service.SwitchToOffline(TimeStamp.Now()));
            service.SwitchToOnline();

            Assert.False(service.SwitchToOffline(staleRequest));
            Assert.True(service.IsConnected);
            Assert.Equal(new[] { false, true }, statuses);
        }
    }
}
