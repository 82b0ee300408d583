using System;

namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// A phone number entered.
    /// </summary>
    [Serializable]
    public sealed class PhoneInputResult : IInputResult
    {
        public string PhoneNumber { get; set; }
    }
}
