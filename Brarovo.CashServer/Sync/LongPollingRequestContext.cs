using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.CashServer.Sync
{
    /// <summary>
    /// A long-polling request parked by a synchronization server until a change arrives. Its
    /// <see cref="AsyncResult"/> is handed back from the Begin method; <see cref="OnCompleted"/> or
    /// <see cref="OnError"/> finishes it once and calls the client's callback. When the client's
    /// WCF channel closes or faults (not in IPC mode, which has no channel) or the token is
    /// cancelled, the disconnect handler is asked to drop the request; if it still held it, the
    /// request is cancelled.
    /// </summary>
    public sealed class LongPollingRequestContext<TResult, TProperties>
    {
        private readonly TaskCompletionSource<TResult> completion;
        private readonly Func<LongPollingRequestContext<TResult, TProperties>, bool> disconnectedHandler;
        private readonly AsyncCallback callback;
        private readonly IContextChannel channel;
        private readonly CancellationTokenRegistration cancellationRegistration;

        public LongPollingRequestContext(
            TProperties properties,
            Func<LongPollingRequestContext<TResult, TProperties>, bool> disconnectedHandler,
            AsyncCallback callback = null,
            object state = null,
            CancellationToken cancellationToken = default)
        {
            Properties = properties;
            this.disconnectedHandler = disconnectedHandler ?? throw new ArgumentNullException(nameof(disconnectedHandler));
            this.callback = callback;
            completion = new TaskCompletionSource<TResult>(state, TaskCreationOptions.RunContinuationsAsynchronously);

            if (!LongPollingRequestContextState.IsIpcMode)
            {
                channel = OperationContext.Current?.Channel;
                if (channel != null)
                {
                    channel.Closed += OnChannelGone;
                    channel.Faulted += OnChannelGone;
                }
            }
            cancellationRegistration = cancellationToken.Register(OnDisconnected);
        }

        public TProperties Properties { get; }

        /// <summary>The pending result; its AsyncState is the state given to the constructor.</summary>
        public IAsyncResult AsyncResult => completion.Task;

        public void OnCompleted(TResult result)
        {
            if (completion.TrySetResult(result))
                Finish();
        }

        public void OnError(Exception error)
        {
            if (error == null)
                throw new ArgumentNullException(nameof(error));
            if (completion.TrySetException(error))
                Finish();
        }

        private void OnChannelGone(object sender, EventArgs e)
        {
            OnDisconnected();
        }

        private void OnDisconnected()
        {
            if (completion.Task.IsCompleted || !disconnectedHandler(this))
                return;
            if (completion.TrySetCanceled())
                Finish();
        }

        private void Finish()
        {
            if (channel != null)
            {
                channel.Closed -= OnChannelGone;
                channel.Faulted -= OnChannelGone;
            }
            cancellationRegistration.Dispose();
            callback?.Invoke(completion.Task);
        }
    }
}
