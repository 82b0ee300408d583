using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class ComboGroupIdAndName
    {
        public Guid GroupId { get; set; }
        public string GroupName { get; set; }
    }
}
