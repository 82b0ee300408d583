using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's edit actions and session checks (internal, reached through their types).
    /// </summary>
    public class V6EditorsTests
    {
        private static Type V6Type(string name) => typeof(IUser).Assembly.GetType("IxteMex.Api.V6." + name, true);

        [Fact]
        public void CreateDeliveryOrderRefusesCommonOrderType()
        {
            var orderType = Activator.CreateInstance(V6Type("Data.Organization.OrderType"), Guid.NewGuid());
            var serviceType = orderType.GetType().GetProperty("OrderServiceType");
            serviceType.SetValue(orderType, Enum.Parse(serviceType.PropertyType, "Common"));
            var preCheck = V6Type("Editors.Actions.CreateDeliveryOrder").GetMethod("PreCheck", BindingFlags.Static | BindingFlags.NonPublic);

            var e = Assert.Throws<TargetInvocationException>(() => preCheck.Invoke(null, new object[] { null, DateTime.Now, "1", null, null, DateTime.Now, orderType, null, null }));

            Assert.Equal("ConstraintViolationException", e.InnerException.GetType().Name);
        }

        [Fact]
        public void DeletePrintedOrderItemRefusesOverlongComment()
        {
            var type = V6Type("Editors.Actions.DeletePrintedOrderItem");
            var action = Activator.CreateInstance(type, true);
            foreach (var name in new[] { "WriteoffOptions", "Order", "OrderItem" })
            {
                var property = type.GetProperty(name);
                property.SetValue(action, property.PropertyType.IsInterface ? Substitute.For(new[] { property.PropertyType }, new object[0]) : Activator.CreateInstance(property.PropertyType));
            }
            type.GetProperty("Comment").SetValue(action, new string('c', 256));
            var preCheck = type.GetInterface("IEditActionBase", true).GetMethod("PreCheckArguments");

            var e = Assert.Throws<TargetInvocationException>(() => preCheck.Invoke(action, new object[] { null }));

            Assert.Equal("ConstraintViolationException", e.InnerException.GetType().Name);
        }

        [Fact]
        public void WriteoffOptionMustBeOneTheRemovalTypeAllows()
        {
            var check = V6Type("Editors.EditSessionWriter").GetMethod("CheckWriteoffOptions", BindingFlags.Static | BindingFlags.NonPublic);
            var removalType = Substitute.For<IRemovalType>();
            removalType.IsAvailableForManualInFront.Returns(true);
            removalType.Account.Returns(Substitute.For<IAccount>());
            removalType.WriteoffType.Returns(WriteoffType.Cafe);
            var options = Activator.CreateInstance(check.GetParameters()[1].ParameterType);
            var kind = options.GetType().GetProperty("WriteoffType");

            kind.SetValue(options, Enum.Parse(kind.PropertyType, "BusinessAccount"));
            check.Invoke(null, new[] { null, options, removalType, null });
            kind.SetValue(options, Enum.Parse(kind.PropertyType, "NoWriteoff"));
            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(null, new[] { null, options, removalType, null }));

            Assert.Equal("ConstraintViolationException", e.InnerException.GetType().Name);
        }
    }
}
