/*
 * Queued when a plugin host writes a line to standard error.
 */
using System.Diagnostics;

namespace IxteMex.Api.Ipc
{
    internal class ErrorDataReceivedProcessEvent : BaseProcessEvent
    {
        public ErrorDataReceivedProcessEvent(Process process, DataReceivedEventArgs args) : base(process, args) { }
    }
}
