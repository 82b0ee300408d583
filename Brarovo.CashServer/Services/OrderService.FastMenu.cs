using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService
    {
        /// <summary>
        /// The fast menu of the restaurant's department: the quick labels set up for the section,
        /// else those set up for the whole department; null when no fast menu is set up.
        /// </summary>
        public IQuickLabels GetFastMenuQuickLabels(IRestaurantSection section)
        {
            var departmentId = ServiceFactory.Instance.Config.RestarauntDepartment.Id;
            var departmentLabels = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IQuickLabels>(labels => labels.DepartmentId == departmentId);

            return departmentLabels.FirstOrDefault(labels => section != null && Equals(labels.Section, section))
                ?? departmentLabels.FirstOrDefault(labels => labels.Section == null);
        }
    }
}
