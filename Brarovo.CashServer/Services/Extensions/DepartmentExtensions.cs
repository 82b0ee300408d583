/*
 * Gives a department's business day start time as a TimeSpan taken from its business date
 * settings.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class DepartmentExtensions
	{
		public static TimeSpan GetBusinessDateStart(this IDepartment department)
		{
			if (department == null)
				throw new ArgumentNullException(nameof(department));
			return department.BusinessDateSettings.DayStartTime.ToTimeSpan();
		}
	}
}
