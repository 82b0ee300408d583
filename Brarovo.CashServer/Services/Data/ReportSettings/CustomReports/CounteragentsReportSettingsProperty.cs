/*
 * Holds a counteragent filter for a report: either every suitable user or one chosen user.
 * AddValueTo expands the choice into a user sequence for the template settings, and export and
 * import round-trip it as a pair of the all-flag and the chosen user's Id, rechecking that user on
 * import.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    
    using Reports;
    
    public sealed class CounteragentsReportSettingsProperty : ReportSettingsProperty<CounteragentsReportParameter> {
        public CounteragentsReportParameterKind CounteragentType {
            get {
                return counteragentType;
            }
        }
        
        public IUser SelectedCounteragent {
            get { return selectedCounteragent; }
            set { selectedCounteragent = value; }
        }
        
        public bool IsAllCounteragentsSelected {
            get { return isAllCounteragentsSelected; }
            set { isAllCounteragentsSelected = value; }
        }
        
        internal CounteragentsReportSettingsProperty(CounteragentsReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            counteragentType = Parameter.CounteragentType;
            selectedCounteragent = null;
            isAllCounteragentsSelected = true;
        }

        internal override void UpdateValueOnCafeSessionChanged(ICafeSession cafeSession) {
        }

        internal override void AddValueTo(ReportTemplateSettings settings) {
            if(settings == null) throw new ArgumentNullException("settings");

            // With the all-flag set, the list is every non-deleted user passing
            // IsCounteragentSuitable at the time of the call; otherwise it is only the selected
            // user.
            IEnumerable<IUser> counteragents = (isAllCounteragentsSelected)
                ? ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>().Where(IsCounteragentSuitable)
                : selectedCounteragent.AsSequence();

            settings.AddCounteragents(Name, counteragents);
        }

        internal override object ExportValue() {
            return new Pair(isAllCounteragentsSelected, selectedCounteragent?.Id);
        }

        internal override void TryImportValue(object newValue) {
            if(newValue == null) throw new ArgumentNullException("newValue");

            var newTypedValue = newValue as Pair;
            if(newTypedValue == null) return;

            // A first element that is not a bool becomes null through the as-cast and falls back
            // to true.
            isAllCounteragentsSelected = (newTypedValue.First as bool?) ?? true;

            if(newTypedValue.Second is Guid) {
                var counteragent = ServiceFactory.Instance.ServerEntities.TryGet<IUser>((Guid) newTypedValue.Second);
                // The stored Id is accepted only if the user exists, is not deleted and passes the
                // suitability filter.
                if(counteragent != null && !counteragent.Deleted && IsCounteragentSuitable(counteragent)) {
                    selectedCounteragent = counteragent;
                }
            }

            // Example: false paired with the Id of a since-deleted user leaves no selection, so
            // the flag is forced back to true rather than filtering by nobody.
            if(selectedCounteragent == null) {
                isAllCounteragentsSelected = true;
            }
        }

        /// <summary>
        /// Excludes system users, needs a type compatible with the parameter kind, and admits
        /// employees only when they are assigned to the current department.
        /// </summary>
        private bool IsCounteragentSuitable(IUser user) => !user.IsSystem && counteragentType.IsCompatibleWith(user.Type) && (!user.IsEmployee || user.AssignedToCurrentDepartment);

        private CounteragentsReportParameterKind counteragentType;

        private IUser selectedCounteragent;

        private bool isAllCounteragentsSelected;
    }
}
