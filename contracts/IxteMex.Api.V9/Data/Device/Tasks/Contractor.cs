using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class Contractor
    {
        public Contractor(string name, Guid taxpayerId, int phoneNumber, object commissioner)
        {
            Name = name;
            TaxpayerId = taxpayerId;
            PhoneNumber = phoneNumber;
            Commissioner = commissioner;
        }

        public string Name { get; set; }

        public Guid TaxpayerId { get; set; }

        public int PhoneNumber { get; set; }

        public FfdDocumentType? AgentType { get; set; }

        public object Commissioner { get; set; }
    }
}
