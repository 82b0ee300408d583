// Stand-in for braratroCard5.Mobile.Contracts.BraratroCard5MobileCheckExchangeRequest (mobile card channel contract, not served by any registry): a cash server introducing its
// terminal group, department and protocol version to the mobile channel.
using System;
using braratroCard5.Mobile.Contracts.Version;
using Newtonsoft.Json;

namespace braratroCard5.Mobile.Contracts
{
    public class BraratroCard5MobileCheckExchangeRequest
    {
        public BraratroCard5MobileCheckExchangeRequest(Guid groupId, string crmId, ProtocolVersion version)
        {
            GroupId = groupId;
            CrmId = crmId;
            Version = version;
        }

        public Guid GroupId { get; set; }
        public string CrmId { get; set; }
        public ProtocolVersion Version { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
