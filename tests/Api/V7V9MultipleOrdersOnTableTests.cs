using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's and V9's edit session check (internal, reached through their types) that demands the
    /// permission to open a second order on a table: a stored order waiting for its bill still holds
    /// the table, a closed one no longer does.
    /// </summary>
    public class V7V9MultipleOrdersOnTableTests
    {
        static V7V9MultipleOrdersOnTableTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData("V7", OrderStatus.BILL, true)]
        [InlineData("V7", OrderStatus.CLOSED, false)]
        [InlineData("V9", OrderStatus.BILL, true)]
        [InlineData("V9", OrderStatus.CLOSED, false)]
        public void ANewOrderOnATableWithAnOpenStoredOrderNeedsThePermission(string version, OrderStatus storedStatus, bool demanded)
        {
            var table = Substitute.For<ITable>();
            var stored = Substitute.For<IBaseOrderEntity>();
            stored.Id.Returns(Guid.NewGuid());
            stored.Status.Returns(storedStatus);
            stored.Tables.Returns(new TablesList(table));
            ServiceFactory.Instance.Orders.GetAllNotDeletedOrders().Returns(new[] { stored });
            var opened = Substitute.For<IBaseOrderBuilder>();
            opened.Id.Returns(Guid.NewGuid());
            opened.Tables.Returns(new TablesList(table));

            var assembly = typeof(IUser).Assembly;
            var writerType = assembly.GetType("IxteMex.Api." + version + ".Editors.EditSessionWriter", true);
            var session = Activator.CreateInstance(assembly.GetType("IxteMex.Api." + version + ".Editors.EditSession", true), 1);
            var constructor = writerType.GetConstructors()[0];
            var writer = constructor.Invoke(new[] { Substitute.For<IUser>(), session, Enum.ToObject(constructor.GetParameters()[2].ParameterType, 0) });
            var context = writerType.GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(writer);
            var cached = context.GetType().GetProperty("CachedEntities").GetValue(context);
            ((IDictionary<Guid, IBaseOrderBuilder>)cached.GetType().GetProperty("Orders").GetValue(cached))[opened.Id] = opened;
            cached.GetType().GetMethod("AddChangedOrder").Invoke(cached, new object[] { opened });
            var check = writerType.GetMethod("CheckMultipleOrdersOnTable", BindingFlags.Instance | BindingFlags.NonPublic);

            var refusal = Record.Exception(() => check.Invoke(writer, null));

            Assert.Equal(demanded ? "PermissionDeniedException" : null, refusal?.InnerException.GetType().Name);
        }
    }
}
