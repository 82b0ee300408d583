using System;

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// A client email as a plug-in gives it.
    /// </summary>
    [Serializable]
    public sealed class EmailDto
    {
        public string EmailValue { get; set; }

        public bool IsMain { get; set; }

        public string Comment { get; set; }
    }
}
