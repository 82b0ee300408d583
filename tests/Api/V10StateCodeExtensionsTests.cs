using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's device state converter (internal, reached through its type): the API's states go to
    /// the server's by position, the runtime setup state included.
    /// </summary>
    public class V10StateCodeExtensionsTests
    {
        private static DeviceStateCode ToServer(string apiState)
        {
            var convert = typeof(DeviceStateCode).Assembly.GetType("IxteMex.Api.V10.Extensions.StateCodeExtensions", true)
                .GetMethod("ConvertToBrarovo", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var state = Enum.Parse(convert.GetParameters()[0].ParameterType, apiState);
            return (DeviceStateCode)convert.Invoke(null, new[] { state });
        }

        [Fact]
        public void SetupIsTheServersRuntimeSetup()
        {
            Assert.Equal(DeviceStateCode.RuntimeSetup, ToServer("Setup"));
        }
    }
}
