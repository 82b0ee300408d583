using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// How the cafe setup validates plugins.
    /// </summary>
    [DataClass("PluginValidationPolicyType")]
    public enum PluginValidationPolicyType
    {
    }
}
