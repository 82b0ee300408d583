using System;
using System.Threading;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// An entity that knows the order it was made in: a process-wide counter, the time and the tick
    /// count at creation (in that order of weight), so saved entities can be put back in order.
    /// </summary>
    [Serializable]
    public abstract class DateOrderedEntity : Entity
    {
        private static long lastCounter;

        private long counter;
        private DateTime createdDate;
        private int tickCount;

        /// <summary>A new entity with a new id, numbered after every one made before it.</summary>
        protected DateOrderedEntity()
            : base(Guid.NewGuid())
        {
            counter = Interlocked.Increment(ref lastCounter);
            createdDate = DateTime.Now;
            tickCount = Environment.TickCount;
        }

        public long Counter
        {
            get { return counter; }
            protected set { counter = value; }
        }

        public DateTime CreatedDate
        {
            get { return createdDate; }
            protected set { createdDate = value; }
        }

        public int TickCount
        {
            get { return tickCount; }
            protected set { tickCount = value; }
        }

        /// <summary>Entities made from now on are numbered after <paramref name="counter"/> (the highest of those restored).</summary>
        public static void InitCounter(long counter)
        {
            Interlocked.Exchange(ref lastCounter, counter);
        }
    }
}
