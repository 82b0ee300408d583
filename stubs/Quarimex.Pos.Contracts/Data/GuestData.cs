// Stand-in for Quarimex.Pos.Contracts.Data.GuestData (card/loyalty POS server contract, not served by any registry): a guest's data given on registration.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class GuestData
    {
        public GuestData(string name, string surname, string phone, string cardNumber, string email, string comment, DateTime? birthday, Sex? sex)
        {
            Name = name;
            Surname = surname;
            Phone = phone;
            CardNumber = cardNumber;
            Email = email;
            Comment = comment;
            Birthday = birthday;
            Sex = sex;
        }

        public string Name { get; set; }
        public string Surname { get; set; }
        public string Phone { get; set; }
        public string CardNumber { get; set; }
        public string Email { get; set; }
        public string Comment { get; set; }
        public DateTime? Birthday { get; set; }
        public Sex? Sex { get; set; }
    }
}
