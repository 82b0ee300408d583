using System;
using System.Runtime.Serialization;

namespace Brarovo.Framework.Common
{
    /// <summary>A state the code holds to be impossible was reached: a fault of the program, not of the user.</summary>
    [Serializable]
    public class UnexpectedInternalException : Exception
    {
        public UnexpectedInternalException(string message)
            : base(message)
        {
        }

        protected UnexpectedInternalException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
