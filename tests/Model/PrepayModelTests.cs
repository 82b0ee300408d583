using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class PrepayModelTests
    {
        static PrepayModelTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
            if (!container.IsRegistered(typeof(IMainThreadDispatcher)))
                container.RegisterInstance(Substitute.For<IMainThreadDispatcher>());
            if (!container.IsRegistered(typeof(IModelFactory)))
                container.RegisterInstance(Substitute.For<IModelFactory>());
        }

        private static IPaymentItem Payment(PaymentItemStatus status, decimal sum)
        {
            var item = Substitute.For<IPaymentItem>();
            item.Id.Returns(Guid.NewGuid());
            item.Status.Returns(status);
            item.Sum.Returns(sum);
            return item;
        }

        /// <summary>
        /// Of the order's ordinary payments, the processed one counts as paid and the cancelled one
        /// does not.
        /// </summary>
        [Fact]
        public void ACancelledPaymentIsNotCountedAsPaid()
        {
            var payments = new List<IPaymentItem> { Payment(PaymentItemStatus.Cancelled, 300m), Payment(PaymentItemStatus.Processed, 200m) };
            var order = Substitute.For<IBaseOrderBuilder>();
            ((IBaseOrder)order).Payments.Returns(payments);

            // The model is internal; it is reached through its type.
            var model = (IPrepayModelBase)Activator.CreateInstance(typeof(IPrepayModelBase).Assembly
                .GetType("IxteMex.Model.Prepay.PrepayModel", true), order, false);

            Assert.Equal(200m, model.DecimalSum);
        }
    }
}
