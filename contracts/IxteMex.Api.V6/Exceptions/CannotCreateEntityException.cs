using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// The front could not create the entity an edit action asked for.
    /// </summary>
    [Serializable]
    public class CannotCreateEntityException : Exception
    {
        public CannotCreateEntityException()
        {
        }

        protected CannotCreateEntityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
