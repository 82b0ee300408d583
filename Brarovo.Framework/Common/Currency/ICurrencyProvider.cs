namespace Brarovo.Framework.Common.Currency
{
    /// <summary>Gives the currency of the restaurant and the count of digits money is kept with.</summary>
    public interface ICurrencyProvider
    {
        ICurrency Currency { get; }

        int MoneyPrecision { get; }
    }
}
