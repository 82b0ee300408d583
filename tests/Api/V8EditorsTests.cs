using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's edit session checks (internal, reached through their types).
    /// </summary>
    public class V8EditorsTests
    {
        private static Type V8Type(string name) => typeof(IUser).Assembly.GetType("IxteMex.Api.V8.Editors." + name, true);

        [Fact]
        public void CreateOrderRefusesDeletedWaiter()
        {
            var type = V8Type("Actions.CreateOrder");
            var check = type.GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var waiter = Substitute.For<IUser>();
            waiter.Deleted.Returns(true);
            waiter.Name.Returns("Ann");

            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(Activator.CreateInstance(type, true), new object[] { null, false, null, waiter, null }));

            Assert.Equal("EntityUsingException", e.InnerException.GetType().Name);
            Assert.Contains("Ann", e.InnerException.Message);
        }

        [Fact]
        public void OnlyNewOrderPassesNewStatusCheck()
        {
            var check = V8Type("EditSessionWriter").GetMethod("CheckOrderStatusIsNew", BindingFlags.Static | BindingFlags.Public);

            check.Invoke(null, new object[] { OrderStatus.NEW });
            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new object[] { OrderStatus.BILL }));

            Assert.Equal("ConstraintViolationException", e.InnerException.GetType().Name);
        }

        [Fact]
        public void OnlyANewPaymentThatIsNotExternalCanBeDeleted()
        {
            var type = V8Type("Actions.DeletePaymentItem");
            var check = type.GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var action = Activator.CreateInstance(type, true);
            var payment = Substitute.For<IPaymentItem>();

            payment.Status.Returns(Brarovo.Data.PaymentItemStatus.Paid);
            Assert.Contains("in status Paid", Assert.Throws<TargetInvocationException>(() => check.Invoke(action, new object[] { payment, null, null })).InnerException.Message);

            payment.Status.Returns(Brarovo.Data.PaymentItemStatus.New);
            payment.IsExternal.Returns(true);
            Assert.Equal("Cannot delete external payment item", Assert.Throws<TargetInvocationException>(() => check.Invoke(action, new object[] { payment, null, null })).InnerException.Message);
        }

        [Fact]
        public void WriteoffPaymentItemRefusesRatioOtherThanOne()
        {
            var create = typeof(IUser).Assembly.GetType("IxteMex.Api.V8.Extensions.PaymentTypeExtensions", true).GetMethod("CreatePaymentItem");
            var data = Activator.CreateInstance(create.GetParameters()[2].ParameterType.Assembly.GetType("IxteMex.Api.Data.Payments.WriteoffPaymentItemAdditionalData", true));
            data.GetType().GetProperty("Ratio").SetValue(data, 2);

            var e = Assert.Throws<TargetInvocationException>(() => create.Invoke(null, new object[] { Substitute.For<IWriteoffPaymentType>(), Guid.NewGuid(), data, null, Substitute.For<IAuthData>() }));

            Assert.IsType<ArgumentException>(e.InnerException);
        }
    }
}
