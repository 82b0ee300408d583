using System;

namespace IxteMex.Api.V5.Data.DataTransferObjects
{
    /// <summary>
    /// A client e-mail as a plug-in passes it in.
    /// </summary>
    [Serializable]
    public sealed class EmailDto
    {
        public string EmailValue { get; set; }

        public bool IsMain { get; set; }

        public string Comment { get; set; }
    }
}
