/*
 * Input result holding one string, stored unchanged (null included) and read-only afterward.
 */
namespace Brarovo.CashServer.Services.Api
{
    public sealed class StringInputResult : IInputResult
    {
        public StringInputResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }
}
