/*
 * Admin journal record for a permission change: role name, user name, permission name and its
 * state, as text.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IPermissionsGroup : IAdminGroup
    {
        string RoleName { get; }
        string UserName { get; }
        string PermissionName { get; }
        string PermissionState { get; }
    }
}
