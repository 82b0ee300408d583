/*
 * Extension methods on IUser that classify a user, build a search label, forward permission checks
 * and pick roles. The permission checks, GetAvailableRoles and TryGetWaiterTeam all go through
 * ServiceFactory.Instance. GetAvailableRoles combines one permission check, GetActiveRoles and the
 * employee schedule service. TryGetWaiterTeam reads the waiter team assignments of the configured
 * department.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// <see cref="IUser"/>  методы расширения.
	/// </summary>
	public static class UserExtensions
	{
	    /// <summary>
	    /// Проверяет является ли пользователь представителем поставщика.
	    /// </summary>
	    public static bool IsStoreRepresentative(this IUser user)
	    {
	        // True only when all three flags hold: system, supplier and not employee. A null user
	        // throws NullReferenceException here.
	        return user.IsSystem && user.IsSupplier && !user.IsEmployee;
	    }

		/// <summary>
		/// Формирует строку подробного описания работника для поиска:
		/// Его имя, роль.
		/// </summary>
		public static string SearchDetailedInfo(this IUser user)
		{
		    if (user == null)
                throw new ArgumentNullException(nameof(user));

			var strBuilder = new StringBuilder();

			// A null Name becomes empty, so a null Name with main role Cashier gives ", Cashier".
			strBuilder.Append(user.Name ?? string.Empty);
			if (user.MainRole != null)
				strBuilder.AppendFormat(", {0}", user.MainRole.Name);

			return strBuilder.ToString();
		}

        /// <summary>
        /// These overloads only forward to ServiceFactory.Instance.Users; how several permissions
        /// combine is decided there.
        /// </summary>
        public static bool Allowed(this IUser user, Permission permission)
        {
            return ServiceFactory.Instance.Users.Allowed(user, permission);
        }

        public static bool Allowed(this IUser user, params Permission[] permissions)
        {
            return ServiceFactory.Instance.Users.Allowed(user, permissions);
        }

        public static bool AllowedAny(this IUser user, params Permission[] permissions)
        {
            return ServiceFactory.Instance.Users.AllowedAny(user, permissions);
        }

        public static bool AllowedAny(this IUser user, IEnumerable<Permission> permissions)
        {
            return ServiceFactory.Instance.Users.AllowedAny(user, permissions);
        }

        public static bool Allowed(this IUser user, PermissionsCheckMode checkMode, params Permission[] permissions)
        {
            return ServiceFactory.Instance.Users.Allowed(user, checkMode, permissions);
        }

        public static bool Allowed(this IUser user, IRole role, PermissionsCheckMode checkMode, params Permission[] permissions)
        {
            return ServiceFactory.Instance.Users.Allowed(user, role, checkMode, permissions);
        }

	    public static IEnumerable<IRole> GetActiveRoles(this IUser user)
	    {
	        if (user == null)
	            throw new ArgumentNullException(nameof(user));

	        // MainRole goes in front of Roles, and null and deleted roles are dropped. Distinct
	        // then removes a main role that is repeated in Roles, keeping it first.
	        return user.Roles.StartWith(user.MainRole).Where(role => role != null && !role.Deleted).Distinct();
	    }

        public static IEnumerable<IRole> GetAvailableRoles(this IUser user, DateTime date)
        {
            // Users allowed to confirm unscheduled work get every active role, with no schedule
            // lookup.
            if (user.Allowed(Permission.CAN_CONFIRM_WORK_AS_UNSCHEDULED))
            {
                return user.GetActiveRoles();
            }

            var scheduleRoles = ServiceFactory.Instance.EmployeesSchedule.GetAvailableScheduleRolesFor(user, date);
            // Otherwise a role stays if the schedule offers it for date or if its ScheduleType is
            // not BYSESSION. For example, BYSESSION roles A (scheduled) and B (not scheduled)
            // leave only A.
            return user.GetActiveRoles()
                       .Where(role => scheduleRoles.Contains(role) || role.ScheduleType != RoleScheduleType.BYSESSION);
        }

        /// <summary>
        /// Возвращает текущее назначение сотрудника в группу официантов.
        /// </summary>
        /// <param name="user">Сотрудник.</param>
        public static IWaiterTeam TryGetWaiterTeam(this IUser user)
        {
            // The department comes from config, so assignment sets of other departments are never
            // considered.
            var currentDepartment = ServiceFactory.Instance.Config.CorporatedProps.DepartmentId;
            // Among matching assignment sets, the one with the lowest Id is used. When none match,
            // ?. yields null instead of throwing.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IWaiterTeamAssignments>(x => x.DepartmentId == currentDepartment)
                                 .OrderBy(x => x.Id)
                                 .FirstOrDefault()?.Assignments.GetOrDefault(user);
        }
	}
}
