// Stand-in for braratroCard5.Mobile.Contracts' request envelope, method types, version answer and constants (mobile card channel contract, not served by any registry).
using System.Text.RegularExpressions;
using braratroCard5.Mobile.Contracts.Version;

namespace braratroCard5.Mobile.Contracts
{
    public enum MethodType
    {
        GetVersion,
        Checkin,
        UpdateOrder,
        GetOrder
    }

    /// <summary>A request from the mobile side: its method and its body as JSON.</summary>
    public class BizToFrontRequest
    {
        public MethodType Type { get; set; }
        public string Body { get; set; }
    }

    public class GetVersionResponse
    {
        public ProtocolVersion Version { get; set; }
    }

    public static class Consts
    {
        /// <summary>The format of the dates sent to the app (our choice: ISO 8601, sortable).</summary>
        public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>A short code 'XYZW-0X23': the organization part, a dash, the order part (4 letters or digits each, as the cash server encodes an order id).</summary>
        public static readonly Regex ShortCodeRegex = new Regex("^([0-9A-Za-z]{4})-([0-9A-Za-z]{4})$");
    }
}
