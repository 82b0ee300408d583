using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's agent kind converter of a cheque line (internal, reached through its type): each kind the
    /// plug-in names goes to a server kind of its own and comes back as itself.
    /// </summary>
    public class V8AgentTasksExtensionsTests
    {
        [Fact]
        public void EachAgentKindComesBackAsItself()
        {
            var methods = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V8.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public);
            var toServer = methods.Single(m => m.Name == "ConvertToBrarovo" && m.ReturnType == typeof(ChequeSale.ChequeTransferType));
            var toApi = methods.Single(m => m.Name == "ConvertToApi" && m.GetParameters().Length == 1
                                            && m.GetParameters()[0].ParameterType == typeof(ChequeSale.ChequeTransferType));
            foreach (var kind in Enum.GetValues(toServer.GetParameters()[0].ParameterType))
            {
                Assert.Equal(kind, toApi.Invoke(null, new[] { toServer.Invoke(null, new[] { kind }) }));
            }
        }
    }
}
