using System;

namespace IxteMex.Api.Editors.Stubs
{
    public sealed class ImportanceAttribute : Attribute
    {
    }
}
