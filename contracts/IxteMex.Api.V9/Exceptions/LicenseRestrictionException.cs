using System;

namespace IxteMex.Api.Exceptions
{
    public class LicenseRestrictionException : Exception
    {
    }
}
