using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class CurrentCafeSessionOrdersScreenModelTests
    {
        static CurrentCafeSessionOrdersScreenModelTests()
        {
            // The visibility check asks the current user of the active session and the users
            // service, both reached through the process-wide factories; every change of the list
            // asks the main-thread dispatcher first.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IMainThreadDispatcher)))
                container.RegisterInstance(Substitute.For<IMainThreadDispatcher>());
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IModelFactory)))
                container.RegisterInstance(Substitute.For<IModelFactory>());
        }

        /// <summary>
        /// An order without a session is listed while New or Bill; once it is closed it is no
        /// longer shown, so its row leaves the list.
        /// </summary>
        [Fact]
        public void AnOrderWithoutASessionThatIsClosedLeavesTheList()
        {
            // The screen (internal) is reached through its type; only its change handler is run,
            // on the list of rows it keeps.
            var type = typeof(ICurrentCafeSessionOrdersScreenModel).Assembly.GetType("IxteMex.Model.CurrentCafeSessionOrders.CurrentCafeSessionOrdersScreenModel", true);
            var screen = FormatterServices.GetUninitializedObject(type);
            var rowsField = type.GetField("orderModels", BindingFlags.Instance | BindingFlags.NonPublic);
            rowsField.SetValue(screen, Activator.CreateInstance(rowsField.FieldType));
            var rows = (IList)rowsField.GetValue(screen);

            var id = Guid.NewGuid();
            var order = Substitute.For<IBaseOrderEntity, ICommonOrder>();
            order.Id.Returns(id);
            order.SessionId.Returns(Guid.Empty);
            order.Status.Returns(OrderStatus.CLOSED);
            var row = Substitute.For<ICurrentCafeSessionOrderModel>();
            row.Id.Returns(id);
            ((Brarovo.Framework.Data.IWithId<Guid>)row).Id.Returns(id);
            rows.Add(row);

            type.GetMethod("OnOrderChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { order, EntityEventType.Updated });

            Assert.Empty(rows);
        }
    }
}
