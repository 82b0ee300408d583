using System.Linq;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's agent result converter (internal, reached through its type): a cash register result keeps its
    /// counters, and a document number that is no plain integer is dropped.
    /// </summary>
    public class V6AgentResultsExtensionsTests
    {
        static V6AgentResultsExtensionsTests()
        {
            // The results converted back are stamped with the agent id read through the process-wide ServiceFactory.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        static object ConvertToApi(AgentPostResult result)
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V6.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToApi");
            return method.Invoke(null, new object[] { result });
        }

        static object Read(object value, string name) => value.GetType().GetProperty(name).GetValue(value);

        [Fact]
        public void CashRegisterResultKeepsItsCountersAndDropsAFractionalDocumentNumber()
        {
            var api = ConvertToApi(new CashRegisterResult { Success = true, Session = 7, DocumentNumber = "12.5" });

            Assert.Equal(7, Read(api, "Session"));
            Assert.Null(Read(api, "DocumentNumber"));
            Assert.Equal(true, Read(api, "Success"));
        }

        [Fact]
        public void AStatusOfdDocumentNumberWithAFractionIsReportedAsMissing()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V6.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.ReturnType == typeof(Brarovo.CashServer.Services.Data.Device.CashRegisterStatus));
            var status = System.Activator.CreateInstance(method.GetParameters()[0].ParameterType);
            status.GetType().GetProperty("OfdDocumentNumber").SetValue(status, "5.5");
            status.GetType().GetProperty("ErrorCode").SetValue(status, 3);

            var result = (Brarovo.CashServer.Services.Data.Device.CashRegisterStatus)method.Invoke(null, new[] { status, System.Guid.Empty });

            Assert.False(result.HaveOfdDocumentNumber);
            Assert.True(result.HaveErrorCode);
            Assert.Equal(3, result.ErrorCode);
        }
    }
}
