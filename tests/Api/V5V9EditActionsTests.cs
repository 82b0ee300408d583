using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V5's and V9's edit actions (internal, reached through their types): a time pay service is
    /// refused on a fast food server and passes on a table service one; V9 returns an undelivered
    /// delivery to on the way.
    /// </summary>
    public class V5V9EditActionsTests
    {
        static V5V9EditActionsTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        private static Type Action(string version, string name) => typeof(IUser).Assembly.GetType("IxteMex.Api." + version + ".Editors.Actions." + name, true);

        [Theory]
        [InlineData("V5", CashServerRoutine.TableService, "ArgumentException")]
        [InlineData("V5", CashServerRoutine.FastFood, "ConstraintViolationException")]
        [InlineData("V9", CashServerRoutine.TableService, "ArgumentException")]
        [InlineData("V9", CashServerRoutine.FastFood, "ConstraintViolationException")]
        public void TimePayServiceIsRefusedOnAFastFoodServerOnly(string version, CashServerRoutine routine, string refusal)
        {
            var type = Action(version, "AddOrderServiceItem");
            var check = type.GetMethod("CheckArguments", BindingFlags.Instance | BindingFlags.NonPublic);
            var service = Substitute.For<IProduct>();
            service.Type.Returns(ProductType.SERVICE);
            service.IsTimePayProduct.Returns(true);
            ServiceFactory.Instance.Products.IsVisibleInCurrentDepartment(service).Returns(true);
            ServiceFactory.Instance.Config.Routine.Returns(routine);
            // A table service order with no tab and without the guest: past the routine checks the
            // guest check refuses it with an ArgumentException.
            var order = Substitute.For<IBaseOrderBuilder>();
            order.TabName.Returns((string)null);
            order.Guests.Returns(new List<IBaseOrderGuest>());
            var args = check.GetParameters().Select(p => p.ParameterType == typeof(IProduct) ? service
                : p.ParameterType == typeof(IBaseOrderBuilder) ? order
                : p.ParameterType == typeof(IBaseOrderGuest) ? Substitute.For<IBaseOrderGuest>() : (object)null).ToArray();

            var e = Assert.Throws<TargetInvocationException>(() => check.Invoke(Activator.CreateInstance(type, true), args));

            Assert.Equal(refusal, e.InnerException.GetType().Name);
        }

        [Fact]
        public void V9UndeliveredDeliveryGoesBackOnTheWay()
        {
            var order = Substitute.For<IDeliveryOrderBuilder>();
            order.Delivery.Status = DeliveryStatus.Delivered;

            Action("V9", "SetDeliveryUndelivered").GetMethod("Apply", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { order, null });

            Assert.Equal(DeliveryStatus.OnWay, order.Delivery.Status);
        }
    }
}
