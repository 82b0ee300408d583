/*
 * An integer entered as input, kept unchanged in Number.
 */
namespace Brarovo.CashServer.Services.Api
{
    public sealed class NumberInputResult : IInputResult
    {
        public NumberInputResult(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }
}
