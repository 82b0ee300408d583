using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class ComboGroupIdAndName
    {
        public ComboGroupIdAndName(Guid groupId, string groupName)
        {
            GroupId = groupId;
            GroupName = groupName;
        }

        public Guid GroupId { get; set; }
        public string GroupName { get; set; }
    }
}
