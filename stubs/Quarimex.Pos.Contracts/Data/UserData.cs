// Stand-in for Quarimex.Pos.Contracts.Data.UserData (card/loyalty POS server contract, not served by any registry): a guest's personal data.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class UserData
    {
        public string FullName { get; set; }
        public DateTime Birthday { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public Sex Sex { get; set; }
    }
}
