using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's edit actions (internal, reached through their types): the argument checks they
    /// run before writing a change, over fakes of the server services they call.
    /// </summary>
    public class V10Preview2EditActionsTests
    {
        static V10Preview2EditActionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData(PaymentItemStatus.New, false)]
        [InlineData(PaymentItemStatus.Processed, true)]
        public void OnlyANewPaymentsSumCanBeChanged(PaymentItemStatus status, bool refused)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api.V10Preview2.Editors.Actions.ChangePaymentItemSum", true), true);
            var check = action.GetType().GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var paymentItem = Substitute.For<IPaymentItem>();
            paymentItem.Status.Returns(status);
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Status.Returns(OrderStatus.NEW);
            ServiceFactory.Instance.Orders.CanEditOrderWithFiscalizationError(order).Returns(true);

            var e = Record.Exception(() => check.Invoke(action, new object[] { 10m, null, null, paymentItem, order, null }));

            Assert.Equal(refused, e?.InnerException?.GetType().Name == "ConstraintViolationException");
            if (!refused)
                Assert.Null(e);
        }
    }
}
