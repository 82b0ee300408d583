using System;

namespace IxteMex.Api.Exceptions
{
    public class EntityNotFoundException : Exception
    {
    }
}
