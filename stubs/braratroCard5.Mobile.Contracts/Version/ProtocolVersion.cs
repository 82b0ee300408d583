// Stand-in for braratroCard5.Mobile.Contracts.Version.ProtocolVersion (mobile card channel contract, not served by any registry): the version of the mobile protocol.
namespace braratroCard5.Mobile.Contracts.Version
{
    public class ProtocolVersion
    {
        public ProtocolVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; set; }
        public int Minor { get; set; }
    }
}
