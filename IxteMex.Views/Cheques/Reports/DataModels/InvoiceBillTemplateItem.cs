/*
 * Immutable data for one line of an invoice bill template: name, unit and unit code, amount,
 * price, sum price, Acciz text, Nds and NdsPrice, final price, country code and name, and
 * declaration number. Values are only stored, never computed.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class InvoiceBillTemplateItem
    {
        public InvoiceBillTemplateItem(
            string name,
            string unit,
            string unitCode,
            decimal amount, decimal price, decimal sumPrice, string acciz, decimal nds, decimal ndsPrice, decimal finalPrice,
            string countryCode, string country, string declarationNumber)
        {
            Name = name;
            Unit = unit;
            UnitCode = unitCode;
            Amount = amount;
            Price = price;
            // SumPrice, NdsPrice and FinalPrice are independent inputs, and the constructor does
            // not check that SumPrice plus NdsPrice equals FinalPrice.
            SumPrice = sumPrice;
            Acciz = acciz;
            Nds = nds;
            NdsPrice = ndsPrice;
            FinalPrice = finalPrice;
            CountryCode = countryCode;
            Country = country;
            DeclarationNumber = declarationNumber;
        }
        public string Name { get; }
        public string Unit { get; }
        public string UnitCode { get; }
        public decimal Amount { get; }
        public decimal Price { get; }
        public decimal SumPrice { get; }
        public string Acciz { get; }
        public decimal Nds { get; }
        public decimal NdsPrice { get; }
        public decimal FinalPrice { get; }
        public string CountryCode { get; }
        public string Country { get; }
        public string DeclarationNumber { get; }
    }
}
