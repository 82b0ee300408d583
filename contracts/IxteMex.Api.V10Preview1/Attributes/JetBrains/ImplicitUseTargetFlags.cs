using System;

namespace IxteMex.Api.Attributes.JetBrains
{
    /// <summary>
    /// What else <see cref="UsedImplicitlyAttribute"/> covers besides the marked symbol.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = Default,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
