using System;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>Hands card swipes to the handlers registered for each card type, by priority.</summary>
    public interface ICardProcessor
    {
        /// <summary>
        /// While the returned object is not disposed, only handlers of priority up to
        /// <paramref name="priorityThreshold"/> get swipes.
        /// </summary>
        IDisposable CreateProcessorPriorityThresholdHolder(int priorityThreshold);
    }
}
