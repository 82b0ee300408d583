using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class PreliminaryOrderDetailsModelTests
    {
        static PreliminaryOrderDetailsModelTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IMainThreadDispatcher)))
                container.RegisterInstance(Substitute.For<IMainThreadDispatcher>());
        }

        /// <summary>
        /// Once the shown pre-order is deleted the model holds no order, and its create time keeps
        /// the deleted order's value.
        /// </summary>
        [Fact]
        public void TheCreateTimeOfADeletedPreOrderIsKept()
        {
            // The model (internal) is reached through its type; its base is set up without the
            // constructor's subscription to the pre-orders' changes, and only its update is run.
            var type = typeof(IPreliminaryOrderDetailsModel).Assembly.GetType("IxteMex.Model.PreliminaryOrders.PreliminaryOrderDetailsModel", true);
            var model = (IPreliminaryOrderDetailsModel)FormatterServices.GetUninitializedObject(type);
            type.BaseType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(model, null);
            type.GetField("itemsLinear", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, new ObservableCollectionEx<IPreliminaryOrderItemModel>());
            var update = type.GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
            var order = Substitute.For<IPreliminaryOrder>();
            order.CreateTime.Returns(new DateTime(2024, 5, 1, 12, 30, 0));
            order.Products.Returns(new ReadOnlyCollection<PreliminaryOrderProductItem>(new List<PreliminaryOrderProductItem>()));

            update.Invoke(model, new object[] { order });
            update.Invoke(model, new object[] { null });

            Assert.True(model.Deleted);
            Assert.Null(model.PreliminaryOrder);
            Assert.Equal(new DateTime(2024, 5, 1, 12, 30, 0), model.CreateTime);
        }
    }
}
