using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Interfaces;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class DeliveryAutoPayOutControllerTests
    {
        static DeliveryAutoPayOutControllerTests()
        {
            // The controller finds the orders through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        // An order already being paid out does not stop the rest of its batch: the next order is
        // looked up, and one that cannot be found is not kept as in progress for good.
        [Fact]
        public void APayOutBatchGoesOnPastAnOrderAlreadyInProgress()
        {
            var busy = Guid.NewGuid();
            var next = Guid.NewGuid();
            ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(next).Returns((IDeliveryOrderEntity)null);

            var type = typeof(IControllerFactory).Assembly.GetType("IxteMex.Controllers.DeliveryAuto.DeliveryAutoPayOutController", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            foreach (var name in new[] { "waitingForLockDeliveryPayOutIds", "waitingForLockDeliveryPayInIds", "processingDeliveryPayInIds" })
                type.GetField(name, flags).SetValue(controller, new HashSet<Guid>());
            var processing = new HashSet<Guid> { busy };
            type.GetField("processingDeliveryPayOutIds", flags).SetValue(controller, processing);
            type.GetField("indexSyncObject", flags).SetValue(controller, new object());
            type.GetField("controllerLifetimeSync", flags).SetValue(controller, new ReaderWriterLockSlim());
            typeof(ControllerBase).GetField("disposables", flags).SetValue(controller, new StackDisposable());

            type.GetMethod("MakeCourierPayOutOrInAutomaticallyIfNeed", flags)
                .Invoke(controller, new object[] { new List<Guid> { busy, next }, false, false });

            ServiceFactory.Instance.FrontEntities.Received().TryGet<IDeliveryOrderEntity>(next);
            Assert.Equal(new[] { busy }, processing);
        }
    }
}
