using System;

namespace Brarovo.Deployment.Update
{
    public sealed class UpdaterStatusChangedEventArgs : EventArgs
    {
        public UpdaterStatusChangedEventArgs(UpdaterStatusType updaterStatus)
        {
            UpdaterStatus = updaterStatus;
        }

        public UpdaterStatusType UpdaterStatus { get; }
    }
}
