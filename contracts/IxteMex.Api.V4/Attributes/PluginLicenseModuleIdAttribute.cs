using System;

namespace IxteMex.Api.V4.Attributes
{
    /// <summary>
    /// The licence module a plug-in runs under; the host reads its one constructor argument from the
    /// plug-in type's metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
