/*
 * Framework exception type raised with a message. It is serializable through the standard
 * protected-state constructor.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data
{
    [Serializable]
    public sealed class ValidationException : BrarovoException
    {
        public ValidationException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Used by runtime serialization to rebuild the exception from serialized state.
        /// </summary>
        private ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
