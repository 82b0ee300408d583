namespace IxteMex.Api.Data.Device.Tasks
{
    public class Contractor
    {
        public Contractor(string name, string taxpayerId, string phoneNumber, FfdAgentType agentType)
        {
            Name = name;
            TaxpayerId = taxpayerId;
            PhoneNumber = phoneNumber;
            AgentType = agentType;
        }

        public string Name { get; }

        public string TaxpayerId { get; }

        public string PhoneNumber { get; }

        public FfdAgentType AgentType { get; }
    }
}
