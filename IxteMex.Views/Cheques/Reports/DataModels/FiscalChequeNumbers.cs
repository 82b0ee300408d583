/*
 * Wraps a single string Value that is set once in the constructor and never changed.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class FiscalChequeNumbers
    {
        public FiscalChequeNumbers(string value)
        {
            Value = value;
        }
        public string Value { get; }
    }
}
