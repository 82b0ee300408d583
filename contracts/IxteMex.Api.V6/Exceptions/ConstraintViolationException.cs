using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// Arguments or entity states break a rule of the operation.
    /// </summary>
    [Serializable]
    public class ConstraintViolationException : Exception
    {
        public ConstraintViolationException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected ConstraintViolationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
