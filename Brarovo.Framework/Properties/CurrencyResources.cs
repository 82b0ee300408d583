using System.Globalization;
using System.Resources;

namespace Brarovo.Framework.Properties
{
    /// <summary>
    /// Names of currencies in the grammatical cases, keyed "ISO name_case" (RUB_Genitive), in the
    /// culture set by <see cref="Culture"/>.
    /// </summary>
    internal static class CurrencyResources
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("Brarovo.Framework.Properties.CurrencyResources", typeof(CurrencyResources).Assembly);

        internal static CultureInfo Culture { get; set; }

        /// <summary>The name of the currency in the case; null when the resources hold none for it.</summary>
        internal static string GetName(string isoName, string nameCase) =>
            ResourceManager.GetString(isoName + "_" + nameCase, Culture);
    }
}
