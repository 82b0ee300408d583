// Stand-in for Brarovo.Softphone.Shared.CallState: the states a phone call goes through, as the
// front's PBX controller tells them apart.
namespace Brarovo.Softphone.Shared
{
    public enum CallState
    {
        Calling,
        Ringing,
        Connected,
        Notification,
        Diverted,
        Disconnected,
        Rejected,
        Busy,
        Cancelled,
        Failed,
        Destroyed
    }
}
