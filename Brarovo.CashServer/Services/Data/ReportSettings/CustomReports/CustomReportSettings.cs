/*
 * Builds and owns the settings state for a custom report: for each parameter page it creates one
 * settings property per parameter, chosen by the parameter's runtime type, and keeps them in a
 * page-keyed dictionary. Callers read a page's properties for editing, push a cafe session change
 * to every property, turn all values into ReportTemplateSettings, and save or restore the
 * persistent ones as name-value pairs. Restoring resets every property to its default first, so
 * names absent from the saved list end up at defaults.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    using Reports;
    using RmsEntityRazorWrappers;
    
    using Framework.Common;

    using Common;
    using Extensions;
    using Brarovo.Common;
    
    using Interfaces;
    using Settings;
    
    public sealed class CustomReportSettings : IReportSettings, ISettings {
        public IEnumerable<ReportParametersPage> Pages => pages;
        
        public CustomReportSettings(ReadOnlyCollection<ReportParametersPage> pages) {
            if(pages == null) throw new ArgumentNullException("pages");
            // An empty page list is rejected, so there is always at least one page.
            if(pages.IsEmpty()) throw new ArgumentException("Report parameters pages collection is empty", "pages");
            this.pages = pages;
            // Properties are created eagerly here, and each property's constructor sets its
            // default, so defaults that depend on the clock or configuration are taken at this
            // moment. ToDictionary throws if a page appears twice.
            pageToProperties = this.pages.ToDictionary(
                page => page, page => page.Parameters.Select(CreateProperty).ToList().AsReadOnly());
        }
        
        private static ReportSettingsProperty CreateProperty(ReportParameter parameter) {
            if(parameter == null) throw new ArgumentNullException("parameter");

            // Each as-cast yields null for a non-matching type, and the matching overload then
            // returns null too, so the ?? chain falls through to the first overload whose type
            // fits the parameter.
            var result =
                CreateProperty(parameter as BooleanReportParameter) ??
                CreateProperty(parameter as StringReportParameter) ??
                CreateProperty(parameter as NumberReportParameter) ??
                CreateProperty(parameter as DateTimePeriodReportParameter) ??
                CreateProperty(parameter as CustomEnumReportParameter) ??
                CreateProperty(parameter as TerminalsScopeReportParameter) ??
                CreateProperty(parameter as CounteragentsReportParameter);
            
            // A parameter whose type none of the casts match is rejected here.
            if(result == null) {
                throw new ArgumentOutOfRangeException("parameter", parameter, string.Format("Parameter of type '{0}' not supported", parameter.GetType()));
            }
            
            return result;
        }
        
        private static ReportSettingsProperty CreateProperty(BooleanReportParameter parameter) =>
            (parameter == null) ? null : new BooleanReportSettingsProperty(parameter);
        
        private static ReportSettingsProperty CreateProperty(NumberReportParameter parameter) =>
            (parameter == null) ? null : new NumberReportSettingsProperty(parameter);

        private static ReportSettingsProperty CreateProperty(StringReportParameter parameter) =>
            (parameter == null) ? null : new StringReportSettingsProperty(parameter);

        private static ReportSettingsProperty CreateProperty(DateTimePeriodReportParameter parameter) =>
            (parameter == null) ? null : new DateTimePeriodReportSettingsProperty(parameter);

        private static ReportSettingsProperty CreateProperty(CustomEnumReportParameter parameter) =>
            (parameter == null) ? null : new CustomEnumReportSettingsProperty(parameter);

        private static ReportSettingsProperty CreateProperty(TerminalsScopeReportParameter parameter) =>
            (parameter == null) ? null : new TerminalsScopeReportSettingsProperty(parameter);

        private static ReportSettingsProperty CreateProperty(CounteragentsReportParameter parameter) =>
            (parameter == null) ? null : new CounteragentsReportSettingsProperty(parameter);

        /// <summary>
        /// DateTimePeriodReportSettingsProperty reacts by resetting its range; the counteragent,
        /// enum, number, string and terminal-scope properties ignore the call.
        /// </summary>
        public void UpdatePropertyValuesOnCafeSessionChanged(ICafeSession cafeSession) {
            foreach(var property in pageToProperties.Values.SelectMany(properties => properties)) {
                property.UpdateValueOnCafeSessionChanged(cafeSession);
            }
        }

        public IEnumerable<ReportSettingsProperty> GetPropertiesFor(ReportParametersPage page) {
            if(page == null) throw new ArgumentNullException("page");
            var maybeProperties = pageToProperties.TryGetValue(page);
            // Only pages given to the constructor are keys, so any other page throws.
            if(maybeProperties.IsEmpty) throw new ArgumentOutOfRangeException("page", string.Format("Page '{0}' not exists", page.Name));
            return maybeProperties.Value;
        }

        public ReportTemplateSettings ConvertToReportTemplateSettings(WrapContext context) {
            var reportTemplateSettings = new ReportTemplateSettings(context);
            // Every property, persistent or not, writes its value under its parameter name.
            foreach(
                var property in
                pageToProperties.Values.SelectMany(properties => properties)) {
                property.AddValueTo(reportTemplateSettings);
            }
            return reportTemplateSettings;
        }

        /// <summary>
        /// Only persistent properties are exported, and NameValuePair rejects a null value.
        /// </summary>
        public List<NameValuePair> ExportPropertyValues() =>
            GetPropertiesOfPersistentParameters()
                .Select(property => new NameValuePair(property.Name, property.ExportValue()))
                .ToList();

        public void ImportPropertyValues(IEnumerable<NameValuePair> values) {
            if(values == null) throw new ArgumentNullException("values");

            // Resetting first means non-persistent properties, and any persistent one missing from
            // values, revert to defaults instead of keeping earlier edits.
            foreach(var property in pageToProperties.Values.SelectMany(properties => properties)) {
                property.ResetValueToDefault();
            }

            // Join matches pairs to persistent properties by name and drops unknown names; if a
            // name appears twice, each pair is imported in turn, so the later accepted value wins.
            // Each property validates the value itself.
            values.Join(GetPropertiesOfPersistentParameters(),
                nameValuePair => nameValuePair.Name,
                property => property.Name,
                (nameValuePair, property) => Tuples.Pair(property, nameValuePair.Value))
                .ForEach(pair => pair.First.TryImportValue(pair.Second));
        }

        private IEnumerable<ReportSettingsProperty> GetPropertiesOfPersistentParameters() =>
            pageToProperties.Values.SelectMany(properties => properties).Where(property => property.Persistent);
        
        private readonly ReadOnlyCollection<ReportParametersPage> pages;

        private readonly Dictionary<ReportParametersPage, ReadOnlyCollection<ReportSettingsProperty>>
            pageToProperties;
    }
}
