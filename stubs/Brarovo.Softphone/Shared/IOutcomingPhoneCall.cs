// Stand-in for Brarovo.Softphone.Shared.IOutcomingPhoneCall: a call the front placed.
namespace Brarovo.Softphone.Shared
{
    public interface IOutcomingPhoneCall : IPhoneCall
    {
    }
}
