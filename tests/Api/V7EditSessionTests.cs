extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Licensing;
using NSubstitute;
using Unity;
using Xunit;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using NewEntityStub = IxteMexApiV7::IxteMex.Api.Editors.Stubs.NewEntityStub;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's edit session checks (EditSessionWriter and the actions, internal, reached through their
    /// types) that every plug-in edit goes through: who may edit which order, delivery status against
    /// its times, product amounts, entity stubs, the licence a payment needs.
    /// </summary>
    public class V7EditSessionTests
    {
        static V7EditSessionTests()
        {
            // Permissions are asked of the users service through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        private static readonly Type Writer = typeof(IUser).Assembly.GetType("IxteMex.Api.V7.Editors.EditSessionWriter", true);

        private static Exception Check(string name, params object[] args)
        {
            try
            {
                Writer.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
                return null;
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException;
            }
        }

        private static IUser UserWith(params Permission[] granted)
        {
            var user = Substitute.For<IUser>();
            ServiceFactory.Instance.Users.Allowed(user, Arg.Any<PermissionsCheckMode>(), Arg.Any<Permission[]>())
                .Returns(call => call.ArgAt<PermissionsCheckMode>(1) == PermissionsCheckMode.All
                    ? call.ArgAt<Permission[]>(2).All(granted.Contains)
                    : call.ArgAt<Permission[]>(2).Any(granted.Contains));
            return user;
        }

        [Theory]
        [InlineData("delivery", "CAN_EDIT_DELIVERY")]
        [InlineData("banquet", "CAN_EDIT_RESERVES")]
        [InlineData("other waiter's", "CAN_ACCESS_OTHERS_TABLES")]
        public void OrderIsEditedOnlyWithThePermissionOfItsKind(string kind, string permission)
        {
            var order = kind == "delivery" ? Substitute.For<IDeliveryOrderBuilder>() : Substitute.For<IBaseOrder>();
            order.ReserveId.Returns(kind == "banquet" ? Guid.NewGuid() : Guid.Empty);
            order.Waiter.Returns(kind == "banquet" ? null : Substitute.For<IUser>());
            var needed = Permission.Parse(permission);
            var others = new[] { Permission.CAN_EDIT_DELIVERY, Permission.CAN_EDIT_RESERVES, Permission.CAN_ACCESS_OTHERS_TABLES, Permission.CAN_HAVE_ORDERS };

            Assert.Null(Check("CheckOrderAccessPermissions", order, UserWith(needed)));
            Assert.Equal("PermissionDeniedException", Check("CheckOrderAccessPermissions", order, UserWith(others.Where(p => p != needed).ToArray()))?.GetType().Name);
        }

        [Theory]
        [InlineData(DeliveryStatus.Unconfirmed, true, false)]
        [InlineData(DeliveryStatus.New, false, false)]
        [InlineData(DeliveryStatus.Delivered, true, false)]
        [InlineData(DeliveryStatus.OnWay, true, true)]
        public void DeliveryTimesThatDisagreeWithItsStatusAreRefused(DeliveryStatus status, bool confirmed, bool delivered)
        {
            var order = Substitute.For<IDeliveryOrderBuilder>();
            order.Delivery.Status.Returns(status);
            order.Delivery.ConfirmTime.Returns(confirmed ? DateTime.Now : (DateTime?)null);
            order.Delivery.ActualTime.Returns(delivered ? DateTime.Now : (DateTime?)null);

            Assert.Equal("ConstraintViolationException", Check("CheckDeliveryStatusAndTimeConstraints", order)?.GetType().Name);

            order.Delivery.Status.Returns(DeliveryStatus.Closed);
            Assert.Null(Check("CheckDeliveryStatusAndTimeConstraints", order));
        }

        [Theory]
        [InlineData("0.0009")]
        [InlineData("1000")]
        [InlineData("1.2345")]
        public void ProductAmountOutOfRangeOrFinerThanThreeDecimalsIsRefused(string amount)
        {
            Assert.Equal("ConstraintViolationException", Check("CheckProductAmount", decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture))?.GetType().Name);
            Assert.Null(Check("CheckProductAmount", 999.999m));
            Assert.Null(Check("CheckProductAmount", 0.001m));
        }

        [Theory]
        [InlineData(2, 1)]
        [InlineData(1, 5)]
        public void EntityStubIsUsedOnlyByALaterActionOfItsOwnSession(int stubSession, int stubAction)
        {
            Assert.Equal("EntityStubUsingException", Check("CheckNewEntityStub", new NewEntityStub(stubSession, stubAction), 1, 5)?.GetType().Name);
            Assert.Null(Check("CheckNewEntityStub", new NewEntityStub(1, 4), 1, 5));
        }

        [Theory]
        [InlineData(LicensableOperations.None)]
        [InlineData(LicensableOperations.PaymentProcessing | LicensableOperations.PaymentExecuting)]
        public void PaymentIsAddedOnlyByAPluginLicensedToCreatePayments(LicensableOperations allowed)
        {
            var action = Activator.CreateInstance(typeof(IUser).Assembly.GetType("IxteMex.Api.V7.Editors.Actions.AddPaymentItem", true), true);
            foreach (var name in new[] { "PaymentType", "Order" })
            {
                var property = action.GetType().GetProperty(name);
                property.SetValue(action, Substitute.For(new[] { property.PropertyType }, new object[0]));
            }
            action.GetType().GetProperty("PaymentSum").SetValue(action, 10m);
            var preCheck = action.GetType().GetInterface("IEditActionBase").GetMethod("PreCheckArguments");
            var contextType = preCheck.GetParameters()[0].ParameterType;
            Exception PreCheck(LicensableOperations operations)
            {
                try
                {
                    preCheck.Invoke(action, new[] { Activator.CreateInstance(contextType, Substitute.For<IUser>(), operations) });
                    return null;
                }
                catch (TargetInvocationException e)
                {
                    return e.InnerException;
                }
            }

            Assert.Equal("LicenseRestrictionException", PreCheck(allowed)?.GetType().Name);
            Assert.NotEqual("LicenseRestrictionException", PreCheck(LicensableOperations.PaymentCreating)?.GetType().Name);
        }
    }
}
