using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ChequeSaleIdentifierCode
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
    }
}
