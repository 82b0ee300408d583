using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Contractor
    {
        public Contractor(string name, string taxpayerId, string phoneNumber, FfdAgentType agentType)
        {
            Name = name;
            TaxpayerId = taxpayerId;
            PhoneNumber = phoneNumber;
            AgentType = agentType;
        }

        public string Name { get; set; }
        public string TaxpayerId { get; set; }
        public string PhoneNumber { get; set; }
        public FfdAgentType AgentType { get; set; }
    }
}
