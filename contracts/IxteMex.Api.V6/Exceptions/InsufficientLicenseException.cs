using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.Exceptions
{
    /// <summary>
    /// No licence slot could be acquired for a module.
    /// </summary>
    [Serializable]
    public class InsufficientLicenseException : Exception
    {
        public InsufficientLicenseException(string format, params object[] args)
            : base(string.Format(format, args))
        {
        }

        protected InsufficientLicenseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
