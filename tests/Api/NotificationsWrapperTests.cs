using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.CardProcessor;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The host hands every server event to one wrapper over the notifications providers of all
    /// registered API versions (internal, reached through its type): each event reaches every
    /// version, answers are merged in version order, a refusal or a handled event stops the round.
    /// </summary>
    public class NotificationsWrapperTests
    {
        private static readonly Type WrapperType = typeof(INotificationsProvider).Assembly
            .GetType("IxteMex.Api.Common.NotificationsWrapper", true);

        private static INotificationsProvider Wrap(params INotificationsProvider[] providers)
        {
            return (INotificationsProvider)Activator.CreateInstance(WrapperType, new object[] { providers });
        }

        private static INotificationsProvider[] Providers(int count)
        {
            return Enumerable.Range(0, count).Select(_ => Substitute.For<INotificationsProvider>()).ToArray();
        }

        [Fact]
        public void ServerEventReachesEveryVersion()
        {
            var providers = Providers(3);
            var order = Substitute.For<IBaseOrderEntity>();

            Wrap(providers).NotifyOnOrderPayScreenChanged(order, PaymentSplitMode.ByGuests);

            foreach (var p in providers)
                p.Received(1).NotifyOnOrderPayScreenChanged(order, PaymentSplitMode.ByGuests);
        }

        [Fact]
        public void ObjectionsOfAllVersionsAreJoinedInOrder()
        {
            var providers = Providers(3);
            providers[0].OnBeforeOrderBill(null, null, null, null).ReturnsForAnyArgs(new[] { "a" });
            providers[1].OnBeforeOrderBill(null, null, null, null).ReturnsForAnyArgs(new string[0]);
            providers[2].OnBeforeOrderBill(null, null, null, null).ReturnsForAnyArgs(new[] { "b", "c" });

            Assert.Equal(new[] { "a", "b", "c" }, Wrap(providers).OnBeforeOrderBill(null, null, null, _ => { }));
        }

        [Fact]
        public void ChequeExtensionsKeepBeforeAndAfterApart()
        {
            var providers = Providers(2);
            providers[0].OnCashChequePrinting(Guid.Empty).ReturnsForAnyArgs(new CashRegisterChequeExtensions(new[] { new XElement("b1") }, new[] { new XElement("a1") }));
            providers[1].OnCashChequePrinting(Guid.Empty).ReturnsForAnyArgs(new CashRegisterChequeExtensions(new[] { new XElement("b2") }, new[] { new XElement("a2") }));

            var merged = Wrap(providers).OnCashChequePrinting(Guid.NewGuid());

            Assert.Equal(new[] { "b1", "b2" }, merged.BeforeCheque.Select(e => e.Name.LocalName));
            Assert.Equal(new[] { "a1", "a2" }, merged.AfterCheque.Select(e => e.Name.LocalName));
        }

        [Fact]
        public void OneRefusalKeepsThePaymentScreenClosed()
        {
            var providers = Providers(2);
            providers[0].OnNavigatingToPaymentScreen(null, null, null, null, null).ReturnsForAnyArgs(false);
            providers[1].OnNavigatingToPaymentScreen(null, null, null, null, null).ReturnsForAnyArgs(true);

            Assert.False(Wrap(providers).OnNavigatingToPaymentScreen(null, null, null, _ => { }, null));
            providers[1].DidNotReceiveWithAnyArgs().OnNavigatingToPaymentScreen(null, null, null, null, null);
        }

        [Fact]
        public void ScannedCardGoesNoFurtherThanItsHandler()
        {
            var providers = Providers(2);
            providers[0].OnCardScanned("card", ReaderDeviceType.KeyboardPos).Returns(true);

            Assert.True(Wrap(providers).OnCardScanned("card", ReaderDeviceType.KeyboardPos));
            providers[1].DidNotReceiveWithAnyArgs().OnCardScanned(null, default);
        }

        [Fact]
        public void FailingBillChequeResolverIsSkipped()
        {
            var providers = Providers(1);
            var pos = Substitute.For<IPointOfSale>();
            providers[0].HasBillChequePosResolvingHandlers.Returns(true);
            providers[0].OnBillChequePosResolving(null, false).ReturnsForAnyArgs(new[] { pos });
            var notifications = Wrap(providers);
            var register = WrapperType.GetMethod("RegisterBillChequeTaskResolver");
            register.Invoke(notifications, new object[] { new Func<IBaseOrderEntity, bool, Guid?>((o, s) => throw new InvalidOperationException()) });
            register.Invoke(notifications, new object[] { new Func<IBaseOrderEntity, bool, Guid?>((o, s) => null) });

            Assert.Equal(new[] { pos }, notifications.OnBillChequePosResolving(null, false));
        }
    }
}
