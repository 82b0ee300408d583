using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's notification a plug-in subscribes to (internal, reached through its type): the provider gets a
    /// remotable action that calls the plug-in's handler, and ending the subscription ends the provider's
    /// subscription and drops the action.
    /// </summary>
    public class V9SerializableNotificationTests
    {
        private object providerAction;
        private bool providerSubscriptionDisposed;

        private IDisposable SubscribeOnProvider<TAction>(TAction action)
        {
            providerAction = action;
            return new Subscription(() => providerSubscriptionDisposed = true);
        }

        [Fact]
        public void SubscriptionReachesHandlerUntilDisposed()
        {
            var type = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V9.Extensions.SerializableNotification`1", true).MakeGenericType(typeof(int));
            var ctor = type.GetConstructors().Single(c => c.GetParameters()[0].ParameterType.IsGenericType && c.GetParameters()[0].ParameterType.GetGenericTypeDefinition() == typeof(Func<,>));
            var funcType = ctor.GetParameters()[0].ParameterType;
            var subscribe = GetType().GetMethod(nameof(SubscribeOnProvider), BindingFlags.Instance | BindingFlags.NonPublic)
                .MakeGenericMethod(funcType.GetGenericArguments()[0]);
            var notification = ctor.Invoke(new object[] { Delegate.CreateDelegate(funcType, this, subscribe) });
            var received = 0;

            var subscription = (IDisposable)type.GetMethod("Subscribe").Invoke(notification, new object[] { new Action<int>(x => received = x) });
            var invoke = providerAction.GetType().GetMethod("Invoke");
            invoke.Invoke(providerAction, new object[] { 5 });
            subscription.Dispose();

            Assert.Equal(5, received);
            Assert.True(providerSubscriptionDisposed);
            var error = Assert.Throws<TargetInvocationException>(() => invoke.Invoke(providerAction, new object[] { 6 }));
            Assert.IsType<ObjectDisposedException>(error.InnerException);
        }

        private sealed class Subscription : IDisposable
        {
            private readonly Action dispose;

            public Subscription(Action dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose() => dispose();
        }
    }
}
