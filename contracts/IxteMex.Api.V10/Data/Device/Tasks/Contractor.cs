using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Contractor
    {
        public string Name { get; set; }
        public Guid TaxpayerId { get; set; }
        public string PhoneNumber { get; set; }
        public FfdAgentType AgentType { get; set; }
    }
}
