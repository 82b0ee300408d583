/*
 * Abstract serializable root for report settings; each subclass turns its own values into template
 * settings.
 */
using System;

namespace Brarovo.CashServer.Services.Data.ReportSettings {
    /// <summary>
    /// Contains base report settings.
    /// </summary>
    [Serializable]
    public abstract class ReportSettingsBase : Interfaces.IReportSettings {
        public abstract ReportTemplateSettings ConvertToReportTemplateSettings(
            RmsEntityRazorWrappers.WrapContext context);
    }
}
