using System;
using System.Collections.Generic;
using System.Reflection;
using IxteMex.Api;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// A front event reaches the V4, V5 and V6 plug-ins through the shared notifications providers
    /// that their notification services are given (internal, reached by reflection).
    /// </summary>
    public class ExtensionsServiceProviderTests
    {
        private static IObservable<object> ScreenChanged(string version)
        {
            var lazy = typeof(ApiServiceProviderFactory).GetField("NotificationsProvider" + version, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var provider = lazy.GetType().GetProperty("Value").GetValue(lazy);
            return (IObservable<object>)provider.GetType().GetProperty("ScreenChanged").GetValue(provider);
        }

        [Fact]
        public void ScreenChangeReachesEveryVersion()
        {
            var seen = new List<string>();
            var subscriptions = new List<IDisposable>();
            foreach (var version in new[] { "V4", "V5", "V6" })
            {
                var v = version;
                subscriptions.Add(ScreenChanged(v).Subscribe(_ => seen.Add(v)));
            }

            ApiServiceProviderFactory.ExtensionsService.NotifyOnUnknownScreenChanged();
            subscriptions.ForEach(s => s.Dispose());

            Assert.Equal(new[] { "V4", "V5", "V6" }, seen);
        }
    }
}
