using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>
    /// Takes the swipes of its processors to the handler methods of the derived class, which keeps
    /// the card handlers and their priorities.
    /// </summary>
    public abstract class CardProcessorBase : ICardProcessor
    {
        private readonly List<Processor> processors = new List<Processor>();

        /// <summary>
        /// Connects the processors: from now on their swipes reach the handler methods. A processor
        /// given again is not connected twice. The reader settings are those the processors were
        /// made with; derived classes register their card parsers before calling this.
        /// </summary>
        public virtual void CreateKeyProcessor(IEnumerable<Processor> externalProcessors, ICardReaderConfig cardReaderConfig,
            IReaderDevicesConfig readerDevicesConfig)
        {
            if (externalProcessors == null)
                throw new ArgumentNullException(nameof(externalProcessors));

            lock (processors)
            {
                foreach (var processor in externalProcessors)
                {
                    if (processor == null || processors.Contains(processor))
                        continue;
                    processor.CardRollStarted += CardRollStartedHandler;
                    processor.CardRollCompleted += CardRollCompletedHandler;
                    processor.CardRollSucceeded += CardRolledHandler;
                    processor.CardRollFailed += CardRollFailedHandler;
                    processors.Add(processor);
                }
            }
        }

        public abstract void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, string type);

        public abstract void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> failedHandler, string type);

        public abstract void AddCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler, EventHandler<EventArgs<object>> failedHandler,
            string type, int priority);

        public abstract void RemoveCardRolledHandler(EventHandler<CardRolledEventArgs> cardRolledHandler);

        public abstract IDisposable CreateProcessorPriorityThresholdHolder(int priorityThreshold);

        /// <summary>A processor read a card.</summary>
        protected abstract void CardRolledHandler(object sender, EventArgs<MagnetTrackData> arg);

        protected abstract void CardRollStartedHandler(object sender, EventArgs e);

        protected abstract void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs e);

        protected abstract void CardRollFailedHandler(object sender, EventArgs<object> e);
    }
}
