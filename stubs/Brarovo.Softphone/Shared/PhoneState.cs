// Stand-in for Brarovo.Softphone.Shared.PhoneState: Idle is a phone registered and free for a
// call; the stand-in phone never registers and stays Disconnected.
namespace Brarovo.Softphone.Shared
{
    public enum PhoneState
    {
        Disconnected,
        Idle
    }
}
