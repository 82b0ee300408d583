extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Marks a data class whose instances equal any entity with the same id, whatever its type
    /// (as <see cref="IxteMex.Api.Data.Entity"/> compares them).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class EqualityIndependentOfTypeAttribute : Attribute
    {
    }
}
