using System;

namespace IxteMex.Api.Editors.Stubs
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotLoopedAttribute : Attribute
    {
    }
}
