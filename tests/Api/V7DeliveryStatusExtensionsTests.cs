using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's delivery status converter (internal, reached through its type): a server status reads as
    /// the plug-in's status of the same meaning and back; a server status V7 has no status for is refused.
    /// </summary>
    public class V7DeliveryStatusExtensionsTests
    {
        private static object Call(string name, object value)
        {
            var method = typeof(DeliveryStatus).Assembly.GetType("IxteMex.Api.V7.Extensions.DeliveryStatusExtensions", true)
                .GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(null, new[] { value });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void OnWayReadsAsOnWayAndBack()
        {
            var api = Call("ToApiDeliveryStatus", DeliveryStatus.OnWay);
            Assert.Equal("ON_WAY", api.ToString());
            Assert.Equal(DeliveryStatus.OnWay, Call("ToCashServerDeliveryStatus", api));
        }

        [Fact]
        public void UnconfirmedHasNoV7Status()
        {
            Assert.Throws<KeyNotFoundException>(() => Call("ToApiDeliveryStatus", DeliveryStatus.Unconfirmed));
        }
    }
}
