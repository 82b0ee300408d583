/*
 * Wraps an entered phone number as an input result that cannot change after construction.
 */
using Brarovo.CashServer.Services.Api;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Результат ввода телефона.
    /// </summary>
    public sealed class PhoneInputResult : IInputResult
    {
        public PhoneInputResult(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }

        /// <summary>
        /// Stored as given, without checks, even null.
        /// </summary>
        public string PhoneNumber { get; }
    }
}
