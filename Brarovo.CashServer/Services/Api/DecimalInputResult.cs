/*
 * A decimal value entered as input, stored unchanged in the Decimal property.
 */
namespace Brarovo.CashServer.Services.Api
{
    public sealed class DecimalInputResult : IInputResult
    {
        public DecimalInputResult(decimal value)
        {
            Decimal = value;
        }

        public decimal Decimal { get; }
    }
}
