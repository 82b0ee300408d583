/*
 * A remotable progress bar is given to plugins of API V4, V5 and V6; ChangeMessage forwards each
 * message to a host-supplied callback until disposed.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;

using Brarovo.CashServer.Services;

namespace IxteMex.Api
{
    internal sealed class PluginProgressBar : MarshalByRefObject, IDisposable, IPluginProgressBar, IxteMexApiV4::IxteMex.Api.V4.UI.IProgressBar, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar, IxteMexApiV6::IxteMex.Api.UI.IProgressBar
    {
        // with an infinite initial lease time
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        private readonly Action<string> changeProgressBarMessage;
        private bool disposed;

        public PluginProgressBar(Action<string> changeProgressBarMessage)
        {
            // A null callback is allowed; ChangeMessage then still validates its argument and
            // state but shows nothing.
            this.changeProgressBarMessage = changeProgressBarMessage;
        }

        public void ChangeMessage(string message)
        {
            if (message == null) throw new ArgumentNullException("message");
            // The null check runs first, so a null message throws ArgumentNullException even after
            // disposal.
            if (disposed) throw new ObjectDisposedException("ProgressBar");
            if (changeProgressBarMessage != null)
                changeProgressBarMessage(message);
        }

        /// <summary>
        /// See <see cref="IDisposable.Dispose"/>().
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }
    }
}
