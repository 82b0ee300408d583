using System;

namespace IxteMex.Api.Exceptions
{
    public class ExternalOperationFailedException : Exception
    {
    }
}
