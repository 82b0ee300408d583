/*
 * Defines the contract every report setting property follows: a name and persistence flag, reset,
 * session update, output to template settings, and export and import. The generic layer ties a
 * property to its typed parameter and takes Name and Persistent from it, sealing both so
 * subclasses cannot diverge.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    
    using Reports;
    using RmsEntityRazorWrappers;
    
    /// <summary>
    /// The non-generic base lets properties of different parameter types share one collection.
    /// </summary>
    public abstract class ReportSettingsProperty {

        internal abstract string Name { get; }

        internal abstract bool Persistent { get; }

        internal abstract void AddValueTo(ReportTemplateSettings settings);

        internal abstract object ExportValue();

        internal abstract void TryImportValue(object newValue);

        internal abstract void UpdateValueOnCafeSessionChanged(ICafeSession cafeSession);

        internal abstract void ResetValueToDefault();
    }

    public abstract class ReportSettingsProperty<T> : ReportSettingsProperty where T : ReportParameter {
        internal sealed override string Name {
            get { return parameter.Name; }
        }

        internal sealed override bool Persistent {
            get { return parameter.Persistent; }
        }

        public T Parameter {
            get { return parameter; }
        }

        protected ReportSettingsProperty(T parameter) {
            if(parameter == null) throw new ArgumentNullException("parameter");
            this.parameter = parameter;
        }

        private readonly T parameter;
    }
}
