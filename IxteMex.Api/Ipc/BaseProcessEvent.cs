/*
 * Base for the process events queued by the plugin starting service, pairing the raising Process
 * with its event arguments.
 */
using System;
using System.Diagnostics;

namespace IxteMex.Api.Ipc
{
    internal abstract class BaseProcessEvent
    {
        protected BaseProcessEvent(Process process, EventArgs args)
        {
            Process = process;
            EventArgs = args;
        }

        public Process Process { get; }
        public EventArgs EventArgs { get; }
    }
}
