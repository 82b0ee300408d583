/*
 * Keeps one shared updater that requests the configured department's employee schedule items over
 * a fixed window. The window starts the day before today and runs for 90 days. Results are decoded
 * with a standalone deserialization context instead of the base default. The updater stores the
 * items in the EmployeesSchedule service.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.UpdateManager
{
    internal sealed class EmployeesScheduleUpdateManager : BaseDataUpdateManager<ICollection<EmployeeScheduleItem>>
    {
        internal static readonly EmployeesScheduleUpdateManager Instance = new EmployeesScheduleUpdateManager();

        private EmployeesScheduleUpdateManager()
        {
        }

        protected override string ErrorMessage => "Can't get employees schedule from server.";

        protected override IServiceMethodCall<ICollection<EmployeeScheduleItem>> CreateMethodCall()
        {
            // The department is looked up among the server entities by the configured id and then
            // converted to its data form for the call.
            var departmentEntity = Services.ServerEntities.Get<IDepartment>(Services.Config.CorporatedProps.DepartmentId).ConvertTo();
            
            // DateTime.Today is midnight, so on day D the window runs from midnight of D−1 to
            // midnight of D+89.
            var fromDate = DateTime.Today.Add(TimeSpan.FromDays((-1) * 1));
            var toDate = fromDate.Add(TimeSpan.FromDays(90));

            return ServiceClientFactory.EmployeesService.GetScheduleItemsForDepartment(departmentEntity, fromDate, toDate);
        }

        protected override IDeserializationContext CreateDeserializationContext()
        {
            // Overrides the base class's context factory for this update only.
            return new StandaloneDeserializationContext();
        }

        protected override void ProcessResult(ICollection<EmployeeScheduleItem> result)
        {
            Services.EmployeesSchedule.Update(result);
        }
    }
}
