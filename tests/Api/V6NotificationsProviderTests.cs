using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's notifications provider (internal, reached through its type) telling watching plug-ins of a screen
    /// change; a screen V6's contract has no type for goes as an unknown screen.
    /// </summary>
    public class V6NotificationsProviderTests
    {
        [Fact]
        public void AScreenWithoutAContractTypeReachesWatchingPlugInsAsUnknown()
        {
            var type = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.NotificationsProvider", true);
            var provider = Activator.CreateInstance(type);
            var screens = new List<object>();
            using (((IObservable<object>)type.GetProperty("ScreenChanged").GetValue(provider)).Subscribe(screens.Add))
            {
                type.GetMethod("NotifyOnLockScreenChanged").Invoke(provider, null);
            }

            Assert.Equal("UnknownScreen", Assert.Single(screens).GetType().Name);
        }
    }
}
