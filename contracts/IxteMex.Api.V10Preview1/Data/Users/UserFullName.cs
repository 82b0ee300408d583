using System;

namespace IxteMex.Api.Data.Users
{
    [Serializable]
    public class UserFullName
    {
        public UserFullName(string firstName, string middleName, string lastName)
        {
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
        }

        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
    }
}
