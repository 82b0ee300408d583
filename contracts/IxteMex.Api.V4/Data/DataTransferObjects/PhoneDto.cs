using System;

namespace IxteMex.Api.V4.Data.DataTransferObjects
{
    /// <summary>
    /// A client phone as a plug-in passes it in.
    /// </summary>
    [Serializable]
    public sealed class PhoneDto
    {
        public string PhoneValue { get; set; }

        public bool IsMain { get; set; }
    }
}
