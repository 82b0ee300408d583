// Stand-in for Brarovo.Licensing.Core.Properties.Resources: the component's message texts.
namespace Brarovo.Licensing.Core.Properties
{
    public static class Resources
    {
        /// <summary>
        /// Shown when no licence slot could be had; {0} is the module's name.
        /// </summary>
        public static string RestrictionCannotGetConnection => "Cannot get a licence connection for module {0}.";
    }
}
