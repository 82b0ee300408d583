using System;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// A client phone as a plug-in gives it.
    /// </summary>
    [Serializable]
    public sealed class PhoneDto
    {
        public string PhoneValue { get; set; }

        public bool IsMain { get; set; }
    }
}
