using System;
using System.Linq;
using System.Reflection;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V9's result converters (internal, reached through their type): a device with no settings is refused;
    /// a VAT totalizer keeps its taxable sum.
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

        [Fact]
        public void VatTotalizerKeepsItsTaxableSum()
        {
            var method = typeof(PaymentItemStatus).Assembly.GetType("IxteMex.Api.V9.Extensions.AgentResultsExtensions", true)
                .GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(m => m.Name == "ConvertToBrarovo" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Name == "CashRegisterVatData");
            var vat = Activator.CreateInstance(method.GetParameters()[0].ParameterType);
            vat.GetType().GetProperty("TaxAmount").SetValue(vat, 18m);
            vat.GetType().GetProperty("TaxableSum").SetValue(vat, 100m);

            var converted = (CashRegisterVatData)method.Invoke(null, new[] { vat });

            Assert.Equal(100m, converted.TaxableSum);
        }
    }
}
