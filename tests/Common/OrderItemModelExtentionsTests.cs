using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Common
{
    public class OrderItemModelExtentionsTests
    {
        [Theory]
        [InlineData(OrderEditMode.SingleSelection, true)]
        [InlineData(OrderEditMode.MultipleSelection, false)]
        [InlineData(OrderEditMode.StopListEdit, false)]
        public void SelectedProductShowsItsInfoTooltipOnlyInSingleSelection(OrderEditMode mode, bool expected)
        {
            var order = Substitute.For<IOrderModel>();
            order.Mode.Returns(mode);
            var product = Substitute.For<IOrderItemProductModel>();
            product.Order.Returns(order);
            product.Selected.Returns(true);

            Assert.Equal(expected, product.CanShowInfoTooltip());
        }
    }
}
