using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9, V10, V10Preview1 and V10Preview2 services as a plug-in gets them: from the providers that the
    /// host's ServiceProviderFactory builds, looked up by the version's contract interface (named by
    /// assembly, as the test project sees several contracts declaring the same names).
    /// </summary>
    public class V9V10PluginServicesTests
    {
        static V9V10PluginServicesTests()
        {
            // The services read the server's entities and licence through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        /// <summary>The provider an API plug-in of no special name gets (the host builds it with its own plug-in host).</summary>
        private static IServiceProvider ApiPluginProvider()
        {
            var hostType = typeof(ServiceProviderFactory).GetNestedType("InnerPluginHost", BindingFlags.NonPublic);
            var plugin = Activator.CreateInstance(hostType, "TestPlugin", "1.0", IxteMex.Api.Licensing.LicensableOperations.None);
            var create = typeof(ServiceProviderFactory).GetMethod("CreateApiPluginsServiceProvider", BindingFlags.Static | BindingFlags.NonPublic);
            return (IServiceProvider)create.Invoke(null, new[] { plugin, "configs", "storage" });
        }

        private static object Service(IServiceProvider provider, string contract, string name, out Type type)
        {
            type = Type.GetType(name + ", " + contract, true);
            var service = provider.GetService(type);
            Assert.NotNull(service);
            return service;
        }

        private static Exception Thrown(Action action) =>
            Assert.Throws<TargetInvocationException>(action).InnerException;

        [Theory]
        [InlineData("IxteMex.Api.V9")]
        [InlineData("IxteMex.Api.V10")]
        [InlineData("IxteMex.Api.V10Preview1")]
        [InlineData("IxteMex.Api.V10Preview2")]
        public void PaymentProcessorGetsItsExternalPaymentSystemAsSettingsKey(string contract)
        {
            var service = Service(ApiPluginProvider(), contract, "IxteMex.Api.IPluginIntegrationService", out var type);
            var method = type.GetMethod("GetPaymentProcessorSettingsKey");
            var processorType = method.GetParameters()[0].ParameterType;
            var processor = Substitute.For(new[] { processorType }, new object[0]);
            processorType.GetProperty("PaymentSystemKey").GetValue(processor).Returns("Card");
            var internalCard = PaymentSystem("Card", false);
            var external = PaymentSystem("Card", true);
            var systems = new List<IPaymentSystem> { internalCard, PaymentSystem("Cash", true), external };
            ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IPaymentSystem>().Returns(systems);

            Assert.Equal(external.Id, method.Invoke(service, new[] { processor }));

            systems.Remove(external);
            Assert.IsType<ArgumentException>(Thrown(() => method.Invoke(service, new[] { processor })));
        }

        private static IPaymentSystem PaymentSystem(string name, bool isExternal)
        {
            var system = Substitute.For<IPaymentSystem>();
            system.Id.Returns(Guid.NewGuid());
            system.Name.Returns(name);
            system.IsExternal.Returns(isExternal);
            return system;
        }

        [Theory]
        [InlineData("IxteMex.Api.V9")]
        [InlineData("IxteMex.Api.V10")]
        [InlineData("IxteMex.Api.V10Preview2")]
        public void LicensingServiceRefusesSlotOfUnlicensedModule(string contract)
        {
            var service = Service(ApiPluginProvider(), contract, "IxteMex.Api.ILicensingService", out var type);
            const int moduleId = 4711;
            var clientId = Guid.NewGuid();
            ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId)
                .Returns(x => throw new Brarovo.CashServer.Services.Licensing.InsufficientLicenseException(moduleId, Brarovo.CashServer.Services.Licensing.RejectReason.Exceeded));

            var e = Thrown(() => type.GetMethod("AcquireSlot").Invoke(service, new object[] { moduleId, clientId }));

            Assert.Equal(Type.GetType("IxteMex.Api.Exceptions.InsufficientLicenseException, " + contract, true), e.GetType());
            Assert.Contains("Exceeded", e.Message);
            Assert.False((bool)type.GetMethod("IsEnabled").Invoke(service, new object[] { moduleId }));
        }

        [Theory]
        [InlineData("IxteMex.Api.V9")]
        [InlineData("IxteMex.Api.V10")]
        [InlineData("IxteMex.Api.V10Preview1")]
        public void NotificationServiceDeliversScreenChangeRaisedByHost(string contract)
        {
            var service = Service(ServiceProviderFactory.CreateInnerPluginsServiceProvider("TestPlugin", null), contract, "IxteMex.Api.INotificationService", out var type);
            var screens = type.GetProperty("ScreenChanged").GetValue(service);
            var received = new BlockingCollection<object>();
            var watch = GetType().GetMethod(nameof(Watch), BindingFlags.Static | BindingFlags.NonPublic)
                .MakeGenericMethod(screens.GetType().GetInterface("IObservable`1").GetGenericArguments()[0]);

            // The service hands screens on from the thread pool.
            using ((IDisposable)watch.Invoke(null, new[] { screens, received }))
            {
                ServiceProviderFactory.Extensions.Notifications.NotifyOnLockScreenChanged();
                Assert.True(received.TryTake(out var screen, 5000));
                Assert.Equal(contract + ".Data.Screens.LockScreen", screen.GetType().FullName);
            }
        }

        private static IDisposable Watch<T>(IObservable<T> source, BlockingCollection<object> received) =>
            source.Subscribe(new Observer<T>(x => received.Add(x)));

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnNext(T value) => next(value);
            public void OnError(Exception error) => throw error;
            public void OnCompleted() {}
        }
    }
}
