using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A cheque of the lucky-ticket loyalty system: a real cheque or a stub for one that failed.
    /// </summary>
    [DataClass("LuckyTicketChequeInfo")]
    public interface LuckyTicketChequeInfo
    {
    }
}
