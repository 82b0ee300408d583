using System;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's projector (internal, reached through its type) of a cafe session: the open date is the
    /// API's open time, and one projector gives one object per session id.
    /// </summary>
    public class V6ProjectorTests
    {
        [Fact]
        public void ACafeSessionIsProjectedOncePerIdWithItsOpenDate()
        {
            var type = typeof(PermissionsCheckMode).Assembly.GetType("IxteMex.Api.V6.Data.Projector", true);
            var method = type.GetMethod("CreateFrom", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ICafeSession) }, null);
            var projector = Activator.CreateInstance(type, true);
            var session = Substitute.For<ICafeSession>();
            session.Id.Returns(Guid.NewGuid());
            session.OpenDate.Returns(new DateTime(2020, 5, 1, 9, 30, 0));

            var first = method.Invoke(projector, new object[] { session });

            Assert.Equal(new DateTime(2020, 5, 1, 9, 30, 0), first.GetType().GetProperty("OpenTime").GetValue(first));
            Assert.Same(first, method.Invoke(projector, new object[] { session }));
        }
    }
}
