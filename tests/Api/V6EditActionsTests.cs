using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's edit actions (internal, reached through their types): the argument checks they run
    /// before writing a change.
    /// </summary>
    public class V6EditActionsTests
    {
        private static Type Action(string name) =>
            typeof(IPaymentItem).Assembly.GetType("IxteMex.Api.V6.Editors.Actions." + name, true);

        private static Exception Refusal(Action call) =>
            Assert.Throws<TargetInvocationException>(() => call()).InnerException;

        [Fact]
        public void OnlyANewPaymentThatIsNotExternalCanBeDeleted()
        {
            var type = Action("DeletePaymentItem");
            var check = type.GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var action = Activator.CreateInstance(type, true);
            var payment = Substitute.For<IPaymentItem>();

            payment.Status.Returns(PaymentItemStatus.Processed);
            Assert.Contains("in status Processed", Refusal(() => check.Invoke(action, new object[] { payment, null, null })).Message);

            payment.Status.Returns(PaymentItemStatus.New);
            payment.IsExternal.Returns(true);
            Assert.Equal("Cannot delete external payment item", Refusal(() => check.Invoke(action, new object[] { payment, null, null })).Message);
        }

        [Fact]
        public void DeliveryEmailOverSixtyCharactersIsRefused()
        {
            var type = Action("ChangeDeliveryEmail");
            var action = Activator.CreateInstance(type, true);
            var order = type.GetProperty("Order");
            order.SetValue(action, Substitute.For(new[] { order.PropertyType }, null));
            var precheck = type.GetInterface("IEditActionBase").GetMethod("PreCheckArguments");

            type.GetProperty("Email").SetValue(action, new string('a', 60));
            precheck.Invoke(action, new object[] { null });

            type.GetProperty("Email").SetValue(action, new string('a', 61));
            Assert.IsType<ArgumentOutOfRangeException>(Refusal(() => precheck.Invoke(action, new object[] { null })));
        }
    }
}
