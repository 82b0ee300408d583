// Stand-in for Brarovo.Licensing.Core.ModuleId: the names of licensed modules.
using System.Globalization;

namespace Brarovo.Licensing.Core
{
    public static class ModuleId
    {
        /// <summary>
        /// The module's name for messages. The stand-in has no table of module names, so a module
        /// is named by its number.
        /// </summary>
        public static string GetName(int moduleId)
        {
            return moduleId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
