// Stand-in for Brarovo.Softphone.Shared.IPhoneCall: one call of the phone engine; disposing it
// hangs the call up.
using System;

namespace Brarovo.Softphone.Shared
{
    public interface IPhoneCall : IDisposable
    {
        string CallId { get; }

        /// <summary>User name (number) of the other party.</summary>
        string UserName { get; }

        IObservable<CallState> StateChanges { get; }
    }
}
