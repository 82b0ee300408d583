/*
 * Represents insertion of a key with a given number, reported as a non-error insertion. Instances
 * come from a static Cache whose factory builds a new event for a number. Two events are equal
 * whenever their key numbers match.
 */
using System;
using Brarovo.CashServer.Services.KeyProcessor;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Ключ был вставлен.
    /// </summary>
    internal sealed class KeyInsertedEvent : IWaiterLockEvent
    {
        private static readonly Cache<string, IWaiterLockEvent> Cache =
            new Cache<string, IWaiterLockEvent>(keyNumber => new KeyInsertedEvent(keyNumber));
        
        private readonly string keyNumber;

        /// <summary>
        /// The key number must not be null, because GetHashCode calls a method on it directly.
        /// </summary>
        internal static IWaiterLockEvent GetFor(string keyNumber)
        {
            return Cache[keyNumber];
        }

        private KeyInsertedEvent(string keyNumber)
        {
            this.keyNumber = keyNumber;
        }

        public bool ErrorEvent
        {
            get { return false; }
        }

        public bool KeyInserted
        {
            get { return true; }
        }

        public string KeyNumber
        {
            get { return keyNumber; }
        }

        private bool Equals(KeyInsertedEvent other)
        {
            return string.Equals(keyNumber, other.keyNumber);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is KeyInsertedEvent && Equals((KeyInsertedEvent) obj);
        }

        public override int GetHashCode()
        {
            return keyNumber.GetHashCode();
        }
    }
}
