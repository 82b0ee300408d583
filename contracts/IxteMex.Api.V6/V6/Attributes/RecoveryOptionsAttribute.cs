using System;

namespace IxteMex.Api.V6.Attributes
{
    /// <summary>
    /// The plug-in's recovery choice; the host reads its one constructor argument from the plug-in
    /// type's metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class RecoveryOptionsAttribute : Attribute
    {
        public RecoveryOptionsAttribute(OnCrashAction onCrashAction)
        {
            OnCrashAction = onCrashAction;
        }

        public OnCrashAction OnCrashAction { get; }
    }
}
