using Brarovo.Framework.Localization;
using IxteMex.Localization.Resources;
using Stimulsoft.Report;

namespace IxteMex.Stimulsoft
{
    /// <summary>
    /// Gives a report template the localized texts it names, from the report texts of the
    /// front's own localization (<see cref="ReportLocalResources"/>), in the application's language.
    /// </summary>
    public sealed class GlobalizationManager : IStiGlobalizationManager
    {
        private static readonly Localizer Localizer = Localizer.Create("ReportLocalResources.resx",
            typeof(ReportLocalResources).FullName, typeof(ReportLocalResources).Assembly);

        /// <summary>The text of that name; null when the report texts have none.</summary>
        public string GetString(string propertyName)
        {
            return Localizer.GetStringFromResources(propertyName);
        }

        public object GetObject(string propertyName)
        {
            return GetString(propertyName);
        }
    }
}
