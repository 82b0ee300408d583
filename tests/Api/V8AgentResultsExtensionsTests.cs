extern alias IxteMexApiV8;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;
using ApiVatData = IxteMexApiV8::IxteMex.Api.Data.Device.Results.CashRegisterVatData;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V8's VAT totalizer converter (internal, reached through its type): a totalizer reaches the cash
    /// server with its own tax amount and taxable sum.
    /// </summary>
    public class V8AgentResultsExtensionsTests
    {
        [Fact]
        public void VatTotalizerKeepsItsTaxableSum()
        {
            var convert = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V8.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters()[0].ParameterType == typeof(ApiVatData));
            var vat = new ApiVatData("1", true, true, 20m, "VAT 20%")
            {
                HaveTaxAmount = true, TaxAmount = 20m, HaveTaxableSum = true, TaxableSum = 120m,
            };

            var result = (CashRegisterVatData)convert.Invoke(null, new object[] { vat });

            Assert.Equal(20m, result.TaxAmount);
            Assert.Equal(120m, result.TaxableSum);
        }
    }
}
