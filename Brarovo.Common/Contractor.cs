using Brarovo.Data;

namespace Brarovo.Common
{
    /// <summary>
    /// The supplier (committent) of a cheque line sold on its behalf: its name, taxpayer id,
    /// phone and the FFD agent type the cash register prints for the line.
    /// </summary>
    public class Contractor
    {
        public Contractor(string name, string taxpayerId, string phoneNumber, FfdAgentType ffdAgentType)
        {
            Name = name;
            TaxpayerId = taxpayerId;
            PhoneNumber = phoneNumber;
            FfdAgentType = ffdAgentType;
        }

        public string Name { get; set; }

        public string TaxpayerId { get; set; }

        public string PhoneNumber { get; set; }

        public FfdAgentType FfdAgentType { get; set; }
    }
}
