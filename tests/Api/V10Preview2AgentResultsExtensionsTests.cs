using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10Preview2's result converter (internal, reached through its type): a plug-in's VAT totaliser
    /// reaches the server with its own taxable sum, apart from its tax amount.
    /// </summary>
    public class V10Preview2AgentResultsExtensionsTests
    {
        [Fact]
        public void VatTotaliserKeepsItsTaxableSum()
        {
            var convert = typeof(AgentPostResult).Assembly.GetType("IxteMex.Api.V10Preview2.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters()[0].ParameterType.Name == "CashRegisterVatData");
            var apiVat = Activator.CreateInstance(convert.GetParameters()[0].ParameterType);
            apiVat.GetType().GetProperty("TaxAmount").SetValue(apiVat, 20m);
            apiVat.GetType().GetProperty("TaxableSum").SetValue(apiVat, 120m);

            var vat = (CashRegisterVatData)convert.Invoke(null, new[] { apiVat });

            Assert.Equal(20m, vat.TaxAmount);
            Assert.Equal(120m, vat.TaxableSum);
        }
    }
}
