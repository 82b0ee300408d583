using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>Which parts of an element marked <see cref="UsedImplicitlyAttribute"/> are used.</summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
