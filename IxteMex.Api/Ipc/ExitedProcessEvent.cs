/*
 * Queued when a plugin host process exits, to drive restart decisions.
 */
using System;
using System.Diagnostics;

namespace IxteMex.Api.Ipc
{
    internal class ExitedProcessEvent : BaseProcessEvent
    {
        public ExitedProcessEvent(Process process, EventArgs args) : base(process, args) { }
    }
}
