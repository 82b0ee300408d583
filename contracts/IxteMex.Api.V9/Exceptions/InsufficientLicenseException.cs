using System;

namespace IxteMex.Api.Exceptions
{
    public class InsufficientLicenseException : Exception
    {
    }
}
