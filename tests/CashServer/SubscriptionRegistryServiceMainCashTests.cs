using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The plugin subscriptions on the main terminal (Services/SubscriptionRegistryServiceMainCash):
    /// Dispose returns even when the janitor has just woken and still needs the lock for its pass.
    /// </summary>
    public class SubscriptionRegistryServiceMainCashTests
    {
        /// <summary>Holds back each continuation posted to it until the test runs it.</summary>
        private sealed class HeldContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => Posted.Add(() => d(state));
        }

        private static object Field(object target, string name, object value = null)
        {
            var field = target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (value != null)
                field.SetValue(target, value);
            return field.GetValue(target);
        }

        [Fact]
        public void DisposeReturnsWhenTheJanitorHasJustWoken()
        {
            var config = Substitute.For<IConfigService>();
            config.CashServerConfig.AgentId.Returns(Guid.NewGuid());
            var front = Substitute.For<IFrontEntitiesManager>();
            front.GetAll<PluginSubscription>().Returns(new PluginSubscription[0]);
            var service = new SubscriptionRegistryServiceMainCash(config, front, Substitute.For<IMainThreadDispatcher>(), Substitute.For<log4net.ILog>());
            // The janitor of the constructor is stopped and replaced by one whose wake-up the test
            // holds back, with a short interval.
            ((CancellationTokenSource)Field(service, "cts")).Cancel();
            ((Task)Field(service, "janitorTask")).Wait();
            Field(service, "janitorInterval", TimeSpan.FromMilliseconds(1));
            var cts = (CancellationTokenSource)Field(service, "cts", new CancellationTokenSource());
            var held = new HeldContext();
            SynchronizationContext.SetSynchronizationContext(held);
            try
            {
                Field(service, "janitorTask", service.GetType().GetMethod("RunJanitorAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, new object[] { cts.Token }));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
            }
            var wakeUp = held.Posted.Take();

            var disposing = new Thread(service.Dispose) { IsBackground = true };
            disposing.Start();
            Assert.True(SpinWait.SpinUntil(() => cts.IsCancellationRequested, TimeSpan.FromSeconds(5)));
            new Thread(() => wakeUp()) { IsBackground = true }.Start();

            Assert.True(disposing.Join(TimeSpan.FromSeconds(5)));
        }
    }
}
