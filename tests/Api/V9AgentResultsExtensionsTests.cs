using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's device info converter (internal, reached through its type): a device with no settings is refused.
    /// </summary>
    public class V9AgentResultsExtensionsTests
    {
        [Fact]
        public void DeviceInfoWithoutSettingsIsRefused()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V9.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Name == "DeviceInfo");
            var info = Activator.CreateInstance(method.GetParameters()[0].ParameterType);

            var error = Assert.Throws<TargetInvocationException>(() => method.Invoke(null, new[] { info }));

            Assert.IsType<ArgumentException>(error.InnerException);
        }
    }
}
