using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    /// <summary>
    /// A compound item's commodity mark is its primary component's, so the front sees the mark set per unit.
    /// </summary>
    public class OrderItemCompoundModelTests
    {
        static OrderItemCompoundModelTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Fact]
        public void CompoundMarkIsItsPrimaryComponentsMark()
        {
            // The model is internal; built without its constructor, which needs a whole order.
            var type = typeof(IOrderItemCompoundModel).Assembly.GetType("IxteMex.Model.OrderItemCompoundModel", true);
            var model = (IOrderItemCompoundModel)FormatterServices.GetUninitializedObject(type);
            var compound = Substitute.For<ICompoundOrderItemBuilder>();
            type.GetProperty("CompoundOrderItem").SetValue(model, compound);
            Assert.False(model.IsCommodityMarkSetPerUnit());

            compound.PrimaryComponent.CommodityMark.Returns(Substitute.For<ICommodityMarkInfo>());

            Assert.True(model.IsCommodityMarkSetPerUnit());
        }
    }
}
