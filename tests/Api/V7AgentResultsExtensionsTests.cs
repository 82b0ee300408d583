using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V7's VAT totalizer converter (internal, reached through its type): the cash server gets the
    /// taxable sum the plug-in reported, not the tax amount.
    /// </summary>
    public class V7AgentResultsExtensionsTests
    {
        [Fact]
        public void VatTotalizerKeepsItsTaxableSum()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V7.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Name == "CashRegisterVatData");
            var vat = Activator.CreateInstance(method.GetParameters()[0].ParameterType, "vat18", true, true, 18m, "VAT 18%");
            vat.GetType().GetProperty("TaxAmount").SetValue(vat, 18m);
            vat.GetType().GetProperty("TaxableSum").SetValue(vat, 100m);

            var result = method.Invoke(null, new[] { vat });

            Assert.Equal(100m, result.GetType().GetProperty("TaxableSum").GetValue(result));
        }
    }
}
