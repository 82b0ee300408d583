using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V6's agent result converter (internal, reached through its type): a cash register result keeps its
    /// counters, and a document number that is no plain integer is dropped.
    /// </summary>
    public class V6AgentResultsExtensionsTests
    {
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
    }
}
