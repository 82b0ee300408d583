using System;

namespace IxteMex.Common.Utils.DataAnnotations
{
    /// <summary>Marks a model member that raises change notifications the screen can bind to.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableAttribute : Attribute
    {
    }
}
