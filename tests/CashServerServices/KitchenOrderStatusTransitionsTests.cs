using System;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// A kitchen order's manual status stamps the stage time it reaches, the first stamp kept;
    /// with the packed-on-cooking setting off, Packed stamps the ready time.
    /// </summary>
    public class KitchenOrderStatusTransitionsTests
    {
        static KitchenOrderStatusTransitionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void AStageTimeIsStampedOnceAndPackedStampsReadyWhenThePackedSettingIsOff()
        {
            var order = new KitchenOrderBuilder(Guid.NewGuid(), false, false, Guid.Empty, Guid.Empty, 0);

            order.ManualStatus = OrderProcessingStatus.Cooking;
            var cookingTime = order.StatusTransitions.CookingTime;
            Assert.NotNull(cookingTime);

            order.ManualStatus = OrderProcessingStatus.CookingCompleted;
            Assert.Equal(cookingTime, order.StatusTransitions.CookingTime);
            Assert.Null(order.StatusTransitions.ReadyTime);

            order.ManualStatus = OrderProcessingStatus.Packed;
            Assert.NotNull(order.StatusTransitions.ReadyTime);
            Assert.Null(order.StatusTransitions.PackedTime);
        }
    }
}
