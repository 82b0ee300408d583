using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.MvcFramework;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Common
{
    /// <summary>
    /// The API's payment mode selection of 018's service-only model factory: a register's row is named by its
    /// point of sale in the group.
    /// </summary>
    public class ServiceOnlyModelFactoryTests
    {
        static ServiceOnlyModelFactoryTests()
        {
            // A register is local when its agent is the cash server's own (read through the process-wide ServiceFactory).
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void APrepaymentOnARemoteRegisterIsNamedByItsLocalRegistersPointOfSale()
        {
            var agentId = ServiceFactory.Instance.Config.CashServerConfig.AgentId;
            var local = Substitute.For<ICashRegister>();
            local.AgentId.Returns(agentId);
            var remote = Substitute.For<ICashRegister>();
            remote.AgentId.Returns(Guid.NewGuid());
            var bar = Substitute.For<IPointOfSale>();
            bar.CashRegister.Returns(local);
            bar.Name.Returns("Bar");
            var remotePointOfSale = Substitute.For<IPointOfSale>();
            remotePointOfSale.CashRegister.Returns(remote);
            var group = Substitute.For<IGroup>();
            group.PointsOfSale.Returns(new[] { bar });
            group.FiscalGroupOverrideByCookingPlaceType.Returns(new Dictionary<ICookingPlaceType, List<IPointOfSale>>
            {
                { Substitute.For<ICookingPlaceType>(), new List<IPointOfSale> { remotePointOfSale, bar } },
            });
            var prepay = Substitute.For<IPaymentItem>();
            prepay.Prepay.Returns(true);
            prepay.CashRegister.Returns(remote);
            prepay.Sum.Returns(100m);
            var order = Substitute.For<IBaseOrder>();
            order.Payments.Returns(new[] { prepay });
            var factory = new ServiceOnlyModelFactory(Substitute.For<ICurrentUserService>(), Substitute.For<IConfigService>(),
                Substitute.For<IEntitiesManager>(), Substitute.For<IDeliveryService>(), Substitute.For<IOrderService>(),
                Substitute.For<IPriceListService>(), Substitute.For<IDiscountService>());

            var selection = factory.GetMultiCashRegistersPaymentModeSelectionForApi(group, new Pair<ICashRegister, IDishOrderEntry>[0], order);

            var row = Assert.Single(selection.PaymentInfos);
            Assert.Same(local, row.CashRegister);
            Assert.Equal("Bar", row.PointOfSaleName);
        }
    }
}
