using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// The rule V4's OperationService cancels a plug-in's delivery by (internal, reached through its type):
    /// only a delivery not yet under way, and only by a user who may cancel deliveries.
    /// </summary>
    public class V4OperationServiceTests
    {
        static V4OperationServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        [Theory]
        [InlineData(DeliveryStatus.Unconfirmed, true, null)]
        [InlineData(DeliveryStatus.New, false, "PermissionDeniedException")]
        [InlineData(DeliveryStatus.Waiting, true, "CannotCancelNotNewDeliveryException")]
        public void OnlyANewDeliveryIsCancelledAndOnlyByAUserAllowedTo(DeliveryStatus status, bool allowed, string refusal)
        {
            var check = typeof(IUser).Assembly.GetType("IxteMex.Api.V4.OperationService", true)
                .GetMethod("CheckDeliveryCanBeCanceled", BindingFlags.Static | BindingFlags.NonPublic);
            var delivery = Substitute.For<IDelivery>();
            delivery.Status.Returns(status);
            var user = Substitute.For<IUser>();
            ServiceFactory.Instance.Users.Allowed(user, PermissionsCheckMode.All, Permission.DELIVERY_CANCEL_DELIVERY_ORDER).Returns(allowed);

            var e = Record.Exception(() => check.Invoke(null, new object[] { delivery, user }));

            Assert.Equal(refusal, (e as TargetInvocationException)?.InnerException.GetType().Name);
        }
    }
}
