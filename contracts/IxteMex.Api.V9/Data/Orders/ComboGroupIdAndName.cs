using System;

namespace IxteMex.Api.Data.Orders
{
    public class ComboGroupIdAndName
    {
        public Guid GroupId { get; set; }

        public string GroupName { get; set; }
    }
}
