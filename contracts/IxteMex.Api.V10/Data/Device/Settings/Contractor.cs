using System;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Data.Device.Settings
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
