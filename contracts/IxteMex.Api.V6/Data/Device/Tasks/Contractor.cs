using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// The supplier a sale line is sold on behalf of.
    /// </summary>
    [Serializable]
    public class Contractor
    {
        public Contractor(string name, string taxpayerId, string phoneNumber)
        {
            Name = name;
            TaxpayerId = taxpayerId;
            PhoneNumber = phoneNumber;
        }

        public string Name { get; set; }

        public string TaxpayerId { get; set; }

        public string PhoneNumber { get; set; }
    }
}
