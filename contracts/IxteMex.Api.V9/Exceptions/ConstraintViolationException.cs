using System;

namespace IxteMex.Api.Exceptions
{
    public class ConstraintViolationException : Exception
    {
        public object Reason { get; set; }
    }
}
