/*
 * A phone number entered as input, kept as the given string without any check.
 */
namespace Brarovo.CashServer.Services.Api
{
    public sealed class PhoneInputResult : IInputResult
    {
        public PhoneInputResult(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }

        public string PhoneNumber { get; }
    }
}
