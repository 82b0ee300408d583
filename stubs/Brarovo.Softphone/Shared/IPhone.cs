// Stand-in for Brarovo.Softphone.Shared.IPhone: the phone the engine registers with the PBX;
// disposing it unregisters it.
using System;

namespace Brarovo.Softphone.Shared
{
    public interface IPhone : IDisposable
    {
        PhoneState State { get; }

        IObservable<bool> MicrophoneMutedChanged { get; }

        IObservable<IIncomingPhoneCall> IncomingCalls { get; }

        IOutcomingPhoneCall Call(string number);

        void Disconnect(TimeSpan timeout);

        void EnsureMicrophoneMuted(bool muted);
    }
}
