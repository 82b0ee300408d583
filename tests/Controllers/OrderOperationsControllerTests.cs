using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Interfaces;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class OrderOperationsControllerTests
    {
        // A markable dish added in a section that postpones scanning gets no mark prompt: its mark
        // waits for the delayed pass at bill time. (The prompt itself is the view manager's, whose
        // WPF types Mono does not load.)
        [Fact]
        public void AMarkIsPostponedInASectionThatDelaysScanning()
        {
            var markedCode = Substitute.For<IOuterEconomicActivityNomenclatureCode>();
            markedCode.IsMarked.Returns(true);
            var dish = Substitute.For<IProduct>();
            dish.OuterEconomicActivityNomenclatureCode.Returns(markedCode);
            dish.ModifierSchema.Returns((IModifierSchema)null);
            var item = Substitute.For<IProductOrderItem>();
            item.Dish.Returns(dish);
            var order = Substitute.For<IOrderModel>();
            order.Builder.RestaurantSection.CommodityMarkDelayedScan.Returns(true);

            var type = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.OrderOperationsController");
            var controller = (IOrderOperationsController)FormatterServices.GetUninitializedObject(type);
            var result = controller.GetCommodityMarkForDish(order, item, null);

            Assert.Equal(CommodityMarkState.DelayedScan, result.state);
        }
    }
}
