// Stand-in for Brarovo.Softphone.PhoneFactory, which builds the engine's SIP phone. The engine is
// not here: the phone made stays Disconnected (so the front never offers a call), reports once to
// the error handler that no engine is present, and refuses calls.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.Softphone.Shared;

namespace Brarovo.Softphone
{
    public static class PhoneFactory
    {
        public static IPhone Create(string application,
            string serverAddress, int serverPort, TransportProtocol transportProtocol,
            string login, string password,
            bool useSpecifiedRangeOfLocalPorts, int? minPort, int? maxPort,
            NatTraversalMethod natTraversalMethod, string natTraversalServerAddress,
            bool useAutoNatDetect, int expirationTime,
            KeepAliveMode keepAliveMode, int keepAliveInterval,
            TimeSpan audioDevicesDetectionTimeout, TimeSpan connectionTimeout,
            bool enableLog, string logsPath, string homePath,
            IScheduler scheduler, Action connectedCallback, Action<Exception> errorHandler)
        {
            errorHandler?.Invoke(new NotSupportedException("No softphone engine is present in this build."));
            return new EnginelessPhone();
        }

        private sealed class EnginelessPhone : IPhone
        {
            public PhoneState State => PhoneState.Disconnected;

            public IObservable<bool> MicrophoneMutedChanged => Observable.Never<bool>();

            public IObservable<IIncomingPhoneCall> IncomingCalls => Observable.Never<IIncomingPhoneCall>();

            public IOutcomingPhoneCall Call(string number)
            {
                throw new InvalidOperationException("The phone is not registered.");
            }

            public void Disconnect(TimeSpan timeout)
            {
            }

            public void EnsureMicrophoneMuted(bool muted)
            {
                throw new InvalidOperationException("The phone is not registered.");
            }

            public void Dispose()
            {
            }
        }
    }
}
