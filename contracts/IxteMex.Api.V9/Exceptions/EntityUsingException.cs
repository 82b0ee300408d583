using System;

namespace IxteMex.Api.Exceptions
{
    public class EntityUsingException : Exception
    {
    }
}
