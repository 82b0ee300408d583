using System.Threading;

namespace Brarovo.Framework.Common
{
    /// <summary>Events named across the processes of the machine (one process signals that it started, another waits).</summary>
    public static class NamedEventHelper
    {
        /// <summary>
        /// The named event, made unsignalled when no process has it yet. With <paramref name="instantSet"/>
        /// a signal is taken instantly: it releases one waiter and the event resets itself; without it
        /// the event stays signalled until reset.
        /// </summary>
        public static EventWaitHandle OpenExistingOrCreateNew(string name, bool instantSet = false)
        {
            if (EventWaitHandle.TryOpenExisting(name, out var existing))
                return existing;
            return new EventWaitHandle(false, instantSet ? EventResetMode.AutoReset : EventResetMode.ManualReset, name);
        }
    }
}
