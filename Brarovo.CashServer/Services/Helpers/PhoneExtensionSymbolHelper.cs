/*
 * Recognizes the symbols accepted as a phone extension separator: a comma or a semicolon, matched
 * exactly.
 */
namespace Brarovo.CashServer.Services.Helpers
{
    public static class PhoneExtensionSymbolHelper
    {
        public const string Comma = ",";
        private const string Semicolon = ";";

        public static bool IsValid(string symbol)
        {
            if (symbol == Comma || symbol == Semicolon)
                return true;

            return false;
        }
    }
}
