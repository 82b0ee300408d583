/*
 * Lists availability entry statuses: new, approved or deleted.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClassAttribute("EmployeeAvailabilityEntryStatus")]
    public enum EmployeeAvailabilityEntryStatus
    {
        NEW,
        APPROVED,
        DELETED,
    }
}
