using System;

namespace Brarovo.Framework.Common
{
    /// <summary>Times an operation; disposing it ends the timing and reports it.</summary>
    public interface IProfiler : IDisposable
    {
        /// <summary>Ends the timing without reporting it.</summary>
        void Cancel();

        /// <summary>Stops the clock until the returned object is disposed.</summary>
        IDisposable Pause();
    }
}
