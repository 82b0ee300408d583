using Brarovo.Framework.Common.Currency;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Framework
{
    public sealed class CurrencyHelperTests
    {
        /// <summary>The sum in words of the invoice and consignment note forms: words, unit in the count's form, kopecks in digits.</summary>
        [Theory]
        [InlineData("1234.56", "Одна тысяча двести тридцать четыре рубля 56 копеек")]
        [InlineData("21.01", "Двадцать один рубль 01 копейка")]
        [InlineData("5", "Пять рублей 00 копеек")]
        public void CreateCurrencyStr_WritesRoublesInRussianWords(string sum, string expected)
        {
            var currency = Substitute.For<ICurrency>();
            currency.IsoName.Returns("RUB");
            var provider = Substitute.For<ICurrencyProvider>();
            provider.Currency.Returns(currency);
            provider.MoneyPrecision.Returns(2);
            CurrencyHelper.SetCurrencyProviderResolver(() => provider);

            Assert.Equal(expected, CurrencyHelper.CreateCurrencyStr(decimal.Parse(sum, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
