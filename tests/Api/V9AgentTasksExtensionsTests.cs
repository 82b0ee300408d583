using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's cheque document type converter (internal, reached through its type): a type the plug-in
    /// names wins over the task's flags; without one, the refund and buy flags choose the server's type.
    /// </summary>
    public class V9AgentTasksExtensionsTests
    {
        private static string ToServer(string apiType, bool isRefund, bool isBuy)
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V9.Extensions.AgentTasksExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 2 && m.GetParameters()[1].ParameterType.Name == "ChequeTask"
                             && Nullable.GetUnderlyingType(m.GetParameters()[0].ParameterType)?.Name == "FfdDocumentType");
            var parameters = method.GetParameters();
            var task = Activator.CreateInstance(parameters[1].ParameterType);
            parameters[1].ParameterType.GetProperty("IsRefund").SetValue(task, isRefund);
            parameters[1].ParameterType.GetProperty("IsBuy").SetValue(task, isBuy);
            var type = apiType == null ? null : Enum.Parse(Nullable.GetUnderlyingType(parameters[0].ParameterType), apiType);
            return method.Invoke(null, new[] { type, task }).ToString();
        }

        [Fact]
        public void NamedTypeWinsOverFlags()
        {
            Assert.Equal("Buy", ToServer("BuyCheque", isRefund: true, isBuy: false));
        }

        [Fact]
        public void WithoutTypeRefundOfBuyIsBuyRefund()
        {
            Assert.Equal("BuyRefund", ToServer(null, isRefund: true, isBuy: true));
            Assert.Equal("Sale", ToServer(null, isRefund: false, isBuy: false));
        }
    }
}
