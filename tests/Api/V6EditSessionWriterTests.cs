using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Address = Brarovo.CashServer.Services.Data.Address;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's edit session submit pipeline and the checks its OperationService calls (internal, reached
    /// through their types): each rule refuses the input it guards.
    /// </summary>
    public class V6EditSessionWriterTests
    {
        static V6EditSessionWriterTests()
        {
            // The writer reads permissions, payment settings and entities through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static readonly Type Writer = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.Editors.EditSessionWriter", true);

        static IServiceFactory Services => ServiceFactory.Instance;

        static object NewWriter(IUser user, params object[] actions)
        {
            var sessionType = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.Editors.EditSession", true);
            var session = Activator.CreateInstance(sessionType, 1);
            var list = (IList)sessionType.GetField("editActions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(session);
            foreach (var action in actions)
                list.Add(action);
            var operations = Enum.ToObject(typeof(IUser).Assembly.GetType("IxteMex.Api.Licensing.LicensableOperations", true), 0);
            return Activator.CreateInstance(Writer, BindingFlags.Instance | BindingFlags.Public, null,
                new[] { user, session, operations, Substitute.For<ILockedObjectsToken>() }, null);
        }

        static object Run(object writer, string method) => Writer.GetMethod(method).Invoke(writer, null);

        static object Check(string method, params object[] args) =>
            Writer.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);

        static string Refusal(Func<object> call) => Assert.Throws<TargetInvocationException>(() => call()).InnerException.GetType().Name;

        [Fact]
        public void PreCheckRefusesAnEmptySession()
        {
            Assert.Equal("InvalidOperationException", Refusal(() => Run(NewWriter(Substitute.For<IUser>()), "PreCheckEditSession")));
        }

        [Fact]
        public void PreCheckRefusesAnActionWhosePermissionTheUserLacks()
        {
            var actionType = typeof(IUser).Assembly.GetType("IxteMex.Api.V6.Editors.Actions.DeletePrintedOrderItem", true);
            var action = Activator.CreateInstance(actionType, true);
            foreach (var name in new[] { "WriteoffOptions", "Order", "OrderItem" })
            {
                var property = actionType.GetProperty(name);
                property.SetValue(action, property.PropertyType.IsInterface ? Substitute.For(new[] { property.PropertyType }, new object[0]) : Activator.CreateInstance(property.PropertyType));
            }
            var allowed = Substitute.For<IUser>();
            Services.Users.Allowed(allowed, Permission.CAN_DELETE_PRINTED).Returns(true);

            Run(NewWriter(allowed, action), "PreCheckEditSession");

            Assert.Equal("PermissionDeniedException", Refusal(() => Run(NewWriter(Substitute.For<IUser>(), action), "PreCheckEditSession")));
        }

        [Theory]
        [InlineData(OrderServiceTypes.DeliveryByCourier, false, false)]
        [InlineData(OrderServiceTypes.DeliveryPickup, true, false)]
        [InlineData(OrderServiceTypes.DeliveryPickup, false, true)]
        public void PostCheckRefusesAChangedDeliveryWhoseAddressOrCourierDoesNotFitItsOrderType(OrderServiceTypes serviceType, bool hasAddress, bool hasCourier)
        {
            var delivery = Substitute.For<IDeliveryOrderBuilder>();
            delivery.Id.Returns(Guid.NewGuid());
            delivery.Items.Returns(new List<IRootOrderItemBuilder>());
            delivery.OrderType.OrderServiceType.Returns(serviceType);
            delivery.Delivery.Address.Returns(hasAddress ? (Address)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Address)) : null);
            delivery.Delivery.Courier.Returns(hasCourier ? Substitute.For<IUser>() : null);
            var writer = NewWriter(Substitute.For<IUser>());
            var cached = Writer.GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(writer);
            cached = cached.GetType().GetProperty("CachedEntities").GetValue(cached);
            ((IDictionary<Guid, IDeliveryOrderBuilder>)cached.GetType().GetProperty("DeliveryOrders").GetValue(cached))[delivery.Id] = delivery;
            cached.GetType().GetMethod("AddChangedDeliveryOrder").Invoke(cached, new object[] { delivery });

            Assert.Equal("ConstraintViolationException", Refusal(() => Run(writer, "PostCheckEditSession")));
        }

        [Theory]
        [InlineData("Deleted", "EntityUsingException")]
        [InlineData("Disabled", "EntityUsingException")]
        [InlineData("NotForOrders", "EntityUsingException")]
        [InlineData("NotForDeliveries", "ConstraintViolationException")]
        public void APaymentTypeMustBeLiveEnabledAndFitTheOrder(string fault, string refusal)
        {
            var paymentType = Substitute.For<IPaymentType>();
            paymentType.Deleted.Returns(fault == "Deleted");
            Services.Payment.IsEnabled(paymentType, false).Returns(fault != "Disabled");
            Services.Payment.IsPaymentTypeValidForOrders(paymentType).Returns(fault != "NotForOrders");
            Services.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, false).Returns(true);
            Services.Payment.IsPaymentTypeCompatibleWithOrder(paymentType, true).Returns(fault != "NotForDeliveries");

            var order = fault == "NotForDeliveries" ? Substitute.For<IDeliveryOrder>() : Substitute.For<IBaseOrder>();

            Assert.Equal(refusal, Refusal(() => Check("CheckPaymentTypeIsValidForOrder", paymentType, order, false)));
        }

        [Theory]
        [InlineData("CheckSearchQuery", 201, "ArgumentOutOfRangeException")]
        [InlineData("CheckCardNumber", 61, "ArgumentOutOfRangeException")]
        [InlineData("CheckCardNumber", 0, "InvalidOperationException")]
        public void SearchQueriesAndCardNumbersAreBounded(string check, int length, string refusal)
        {
            Check(check, new string('7', Math.Max(1, length - 1)));
            Assert.Equal(refusal, Refusal(() => Check(check, new string('7', length))));
        }

        [Fact]
        public void AnOrderWithoutOrderTypeIsRefusedOnlyWhenTheSetupRequiresOne()
        {
            var common = Substitute.For<IOrderType>();
            common.OrderServiceType.Returns(OrderServiceTypes.Common);
            Services.ServerEntities.GetAllNotDeleted<IOrderType>().Returns(new[] { common });
            Services.Config.CafeSetup.Instance.OrderTypeFillRequirements.Returns(OrderTypeFillRequirements.FillOnServicePrint);
            var order = Substitute.For<IBaseOrderBuilder>();
            order.OrderType.Returns((IOrderType)null);

            Check("CheckOrderTypeFilledIfRequired", order, OrderTypeFillRequirements.FillOnOrderCreate);
            Assert.Equal("ConstraintViolationException", Refusal(() => Check("CheckOrderTypeFilledIfRequired", order, OrderTypeFillRequirements.FillOnServicePrint)));
        }

        [Theory]
        [InlineData("Phone")]
        [InlineData("Email")]
        [InlineData("SettlementPlace")]
        public void AReceiptOptionTheCashRegisterLacksIsRefused(string option)
        {
            var infoType = Writer.GetMethod("CheckChequeAdditionalInfo", BindingFlags.Static | BindingFlags.NonPublic).GetParameters()[1].ParameterType;
            var info = Activator.CreateInstance(infoType, true, option == "Phone" ? "1" : null, option == "Email" ? "a@b" : null, option == "SettlementPlace" ? "x" : null);
            var cashRegister = Substitute.For<ICashRegister>();
            cashRegister.Driver.Returns((AgentDriver)null);

            Check("CheckChequeAdditionalInfo", cashRegister, Activator.CreateInstance(infoType, true, null, null, null));
            Assert.Equal("ConstraintViolationException", Refusal(() => Check("CheckChequeAdditionalInfo", cashRegister, info)));
        }

        [Fact]
        public void OnlyANewReserveMayBeChanged()
        {
            Check("CheckReserveStatusIsNew", ReserveStatus.New);
            Assert.Equal("ConstraintViolationException", Refusal(() => Check("CheckReserveStatusIsNew", ReserveStatus.Eating)));
        }
    }
}
