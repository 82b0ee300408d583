using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Brarovo.Framework.Localization
{
    /// <summary>
    /// Reads localized strings of one embedded resource file in the culture set for the whole
    /// application (<see cref="Culture"/>).
    /// </summary>
    public sealed class Localizer
    {
        private static CultureInfo culture;

        private readonly ResourceManager resourceManager;

        private Localizer(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// The application's language; until it is set, the current UI culture of the thread.
        /// </summary>
        public static CultureInfo Culture
        {
            get { return culture ?? CultureInfo.CurrentUICulture; }
            set { culture = value; }
        }

        /// <summary>
        /// <paramref name="baseName"/> is the manifest name of the resources; when the assembly
        /// has none under it, the resources compiled from <paramref name="resourceFileName"/>
        /// (any namespace prefix) are used.
        /// </summary>
        public static Localizer Create(string resourceFileName, string baseName, Assembly assembly)
        {
            var names = assembly.GetManifestResourceNames();
            if (!names.Contains(baseName + ".resources"))
            {
                var suffix = "." + Path.GetFileNameWithoutExtension(resourceFileName) + ".resources";
                var found = names.FirstOrDefault(n => n.EndsWith(suffix));
                if (found != null)
                {
                    baseName = found.Substring(0, found.Length - ".resources".Length);
                }
            }

            return new Localizer(new ResourceManager(baseName, assembly));
        }

        public string GetStringFromResources(string name)
        {
            return resourceManager.GetString(name, Culture);
        }
    }
}
