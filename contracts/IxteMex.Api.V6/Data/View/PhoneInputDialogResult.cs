using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A phone number entered.
    /// </summary>
    [Serializable]
    public sealed class PhoneInputDialogResult : IInputDialogResult
    {
        public PhoneInputDialogResult(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }

        public string PhoneNumber { get; }
    }
}
