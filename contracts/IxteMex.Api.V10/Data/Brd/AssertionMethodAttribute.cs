using System;

namespace IxteMex.Api.Data.Brd
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }
}
