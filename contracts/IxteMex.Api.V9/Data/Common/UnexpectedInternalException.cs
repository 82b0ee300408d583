using System;

namespace IxteMex.Api.Data.Common
{
    public class UnexpectedInternalException : Exception
    {
    }
}
